/*
 * Checks the script host's control helpers on a started scene: key matching in the object list,
 * hit testing, input locks, cursor changes, registry writes under the current user, and error text
 * in the debug label.
 */
using System.Linq;
using Microsoft.Win32;
using UnityEngine;
using Xunit;

public class ControlTests
{
	[Fact]
	public void GetObjectMatchesKeysAndHitObjectChkPicks()
	{
		Play.Start();
		MSScript_Com script = Play.Script;
		// "hair$" matches three keys. "slider" matches a key spelled "Slider", so the matching
		// ignores case.
		Assert.Equal(3, script.GetObject("hair$").Count);
		Assert.Equal(new[] { "Live2DView_Transparent/Slider" }, script.GetObject("slider").Select(kv => kv.Key));
		Play.Click(1000, 460, -1);
		Assert.Equal("Live2DView", script.HitObjectChk().name);
		Play.Click(100, 600, -1);
		Assert.Null(script.HitObjectChk());
	}

	[Fact]
	public void InputEnableTurnsBackOnlyWhatInputDisableTurnedOff()
	{
		Play.Start();
		MSScript_Com script = Play.Script;
		GameObject root = script.gameObject, window = script.FindGameObjectList["TextWindow"];
		// This collider is switched off before InputDisable, so the later check proves that
		// InputEnable does not switch it back on.
		script.FindGameObjectList["Live2DView"].collider.enabled = false;
		root.SendMessage("InputDisable", "ALLINPUT");
		Assert.False(window.collider.enabled);
		Play.Click(100, 600);
		// While input is disabled, a click does not move the text past the first line.
		Assert.Equal("おはようございます。", Play.Text);
		root.SendMessage("InputEnable", "ALLINPUT");
		Assert.True(window.collider.enabled);
		Assert.False(script.FindGameObjectList["Live2DView"].collider.enabled);
		Assert.Equal(CScript.ScriptPM.Active, script.ActiveScript.ScriptPlayMode);
		// The SCRIPT mode only stops the active script and leaves the colliders enabled.
		root.SendMessage("InputDisable", "SCRIPT");
		Assert.True(window.collider.enabled);
		Assert.Equal(CScript.ScriptPM.Stop, script.ActiveScript.ScriptPlayMode);
	}

	[Fact]
	public void ChgCursorSetsAndRestoresTheCursor()
	{
		Play.Start();
		Play.Script.gameObject.SendMessage("ChgCursor", "Catch");
		Assert.Same(Play.Script.cursorTexture, Cursor.texture);
		Assert.Equal(32, Cursor.texture.width);
		Play.Script.gameObject.SendMessage("ChgCursor", "Default");
		// "Default" clears the custom cursor to null instead of loading another texture.
		Assert.Null(Cursor.texture);
	}

	[Fact]
	public void RegistryValuesAreWrittenUnderTheCurrentUser()
	{
		Play.Start();
		// With an empty name, the value "数値" is written as 100 under a Test subkey of Software.
		Play.Script.SetRegData("", "Test");
		Assert.Equal(100, Registry.CurrentUser.OpenSubKey(@"Software\Peltaria\Test").GetValue("数値"));
		// The scene is started again so the second write begins from a fresh script object.
		Play.Start();
		string value = "saved";
		Play.Script.Set_RegData("Slot", ref value);
		Assert.Equal("saved", Registry.CurrentUser.OpenSubKey(@"Software\Peltaria\Tomas_15").GetValue("Slot"));
	}

	[Fact]
	public void ScriptFxErrShowsInTheDebugLabel()
	{
		Play.Start();
		Play.Script.gameObject.SendMessage("ScriptFxErr", "missing.png");
		Assert.Equal("missing.png", Play.Script.DebugTextWindow.text);
	}
}
