/*
 * Checks the script engine: startup, clicks, fast-forward, branching, and writing scripts to the
 * .dat format and reading them back. RunScript writes a script into the bin folder, loads it and
 * makes it active; it must load before SetActiveScript can find the name. The texts on screen are
 * read through Play.Text.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class ScriptTests
{
	static void RunScript(string text)
	{
		File.WriteAllText(Path.Combine(Application.dataPath, "bin", "test.txt"), text);
		Play.Script.LoadScript("test.txt", "Test");
		Play.Script.SetActiveScript("Test", CScript.ScriptPM.Active);
	}

	[Fact]
	public void StartBuildsTheScreenAndShowsTheFirstLine()
	{
		Play.Start();
		MSScript_Com script = Play.Script;
		Assert.Equal("おはようございます。", Play.Text);
		Assert.Equal(Application.dataPath + "/bin/", script.MSSDataPath);
		Assert.Equal(new[] { "InitScript", "MainScript" }, script.ScriptList.Select(s => s.Name));
		// InitScript has run to the end and is in the Over state by the time the first line shows.
		Assert.Equal(CScript.ScriptPM.Over, script.ScriptList[0].ScriptPlayMode);
		Assert.Equal(8, script.ArcFileData.ArcFileInfo.Count);
		Assert.True(script.FindGameObjectList.ContainsKey("TextWindowGrf"));
		Assert.Equal(1, Play.Var("Flag"));
		Assert.NotNull(GameObject.Find("Live2DView").GetComponent<Live2DDraw>().live2DModel);
	}

	[Fact]
	public void ClicksOnEmptyScreenOrTextWindowAdvanceAndRightClickHides()
	{
		Play.PastFades();
		Assert.Equal("背景が変わりました。", Play.Text);
		// A click at (1000, 460) lands on the Live2D view, so it does not advance the text. A
		// click at (640, 100) does.
		Play.Click(1000, 460);
		Assert.Equal("背景が変わりました。", Play.Text);
		Play.Click(640, 100);
		Assert.Equal("一回目です。", Play.Text);
		GameObject window = Play.Script.FindGameObjectList["TextWindow"];
		// A right click toggles the text window off, and a second right click shows it again.
		Play.Click(640, 100, 1);
		Assert.False(window.activeSelf);
		Play.Click(640, 100, 1);
		Assert.True(window.activeSelf);
	}

	[Fact]
	public void FastForwardPlaysOnUntilTheWindowIsHidden()
	{
		Play.Start();
		Play.Script.ScriptFF = true;
		Play.Wait(3);
		Assert.Equal("背景が出ました。", Play.Text);
		Play.Script.FindGameObjectList["TextWindow"].SetActive(false);
		Play.Wait(1);
		string shown = Play.Text;
		// Once the window is hidden, ScriptFF turns off and the text stays as it was.
		Play.Wait(10);
		Assert.False(Play.Script.ScriptFF);
		Assert.Equal(shown, Play.Text);
	}

	[Fact]
	public void MainScriptFollowsBranchesJumpsAndEnds()
	{
		Play.PastFades();
		Play.Click(100, 600);
		Assert.Equal("一回目です。", Play.Text);
		Play.Click(100, 600);
		Assert.Equal("フラグが立っています。", Play.Text);
		Play.Click(100, 600);
		Assert.Equal("キャラクターが動きます。", Play.Text);
		Play.Click(100, 600);
		Assert.True(GameObject.Find("CGViewTexture").activeInHierarchy);
		// The click at the center closes the CG view, and the next click shows the line that
		// follows.
		Play.Click(640, 360);
		Play.Click(100, 600);
		Assert.Equal("CGモードを閉じました。", Play.Text);
		Play.Click(100, 600);
		Assert.Equal(CScript.ScriptPM.Over, Play.Script.ActiveScript.ScriptPlayMode);
		Assert.Equal(1, Play.Var("Count"));
	}

	[Fact]
	public void NestedIfAndElseBlocksTakeTheRightBranch()
	{
		Play.Start();
		// With n = 2, "n==1" fails and the ELSE block runs. Inside it, "n>1" holds but the nested
		// "n<2" does not, so "never" is skipped and "big" shows. After the blocks close, the logic
		// stack must be empty.
		RunScript("[HMF_HENSUU]System.Int32,n,2\n[HMF_IF]n==1\n{\none\n}\n[HMF_ELSE]\n{\n[HMF_IF]n>1\n{\n[HMF_IF]n<2\n{\nnever\n}\nbig\n}\n}\nafter\n[END]\n");
		Assert.Equal("big", Play.Text);
		Play.Click(100, 600);
		Assert.Equal("after", Play.Text);
		Assert.Empty(Play.Script.ActiveScript.Script_LogicStack);
	}

	[Fact]
	public void ScriptFilesAreWrittenAsDatAndReadBack()
	{
		string data = Play.Start();
		string bin = Path.Combine(data, "bin");
		Assert.True(File.Exists(Path.Combine(bin, "tomas15.dat")));
		MSScript.ScriptDesc main = Play.Script.ScriptList[1];
		Assert.Equal("[Index]Start", main.ScriptData[0]);
		Assert.Contains("キャラクターが動きます。", main.ScriptData);
		// Blank lines are dropped when the script loads. The Index_pc of an index equals the
		// position of its "[Index]" line in ScriptData.
		Assert.DoesNotContain("", main.ScriptData);
		Assert.Equal(main.ScriptData.IndexOf("[Index]Motion"), main.ScriptIndex.Single(i => i.IndexName == "Motion").Index_pc);

		// Deleting the .txt file makes LoadScript read the .dat file, which must give the same
		// lines.
		File.Delete(Path.Combine(bin, "tomas15.txt"));
		Play.Script.LoadScript("tomas15.txt", "FromDat");
		Assert.Equal(main.ScriptData, Play.Script.ScriptList[2].ScriptData);
	}

	[Fact]
	public void OddLengthScriptsRoundTripThroughTheScramble()
	{
		string bin = Path.Combine(Play.Start(), "bin");
		File.WriteAllBytes(Path.Combine(bin, "odd.txt"), new byte[] { 0x41, 0x42, 0x43 });
		Play.Script.CreateScriptDataFile("odd.txt");
		// For the three bytes, the first two change and the odd last byte is written as it is.
		// EncodeScriptFile then gives back the original three bytes.
		Assert.Equal(new byte[] { 0xBD, 0xBE, 0x43 }, File.ReadAllBytes(Path.Combine(bin, "odd.dat")));
		Assert.Equal(new byte[] { 0x41, 0x42, 0x43 }, Play.Script.EncodeScriptFile("odd.dat"));
	}
}
