/*
 * Starts a fresh game with Play.Start for each test and checks three things: archive entries read
 * back equal to the files under Resources, pictures fade in while the script waits and are then
 * replaced after a second fade, and a sprite takes its size from its atlas sprite and its parent
 * from the text window.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class ArchiveTests
{
	[Fact]
	public void ArchiveEntriesReadBackByteForByte()
	{
		string resources = Path.Combine(Play.Start(), "Resources");
		CScript.CMsArcFileDesc arc = Play.Script.ArcFileData;
		Assert.Equal(75, arc.ArcFileInfo["hibiki.moc"].FileSize);
		// The .moc and .mtn entries match Resources files with .bytes appended, while the json
		// entry matches its file name as is, and folders are named with a forward slash.
		Assert.Equal(File.ReadAllBytes(Path.Combine(resources, "hibiki.moc.bytes")), arc.ReadArcFile("hibiki.moc"));
		Assert.Equal(File.ReadAllBytes(Path.Combine(resources, "hibiki.pose.json")), arc.ReadArcFile("hibiki.pose.json"));
		Assert.Equal(File.ReadAllBytes(Path.Combine(resources, "motions", "hibiki_02.mtn.bytes")), arc.ReadArcFile("motions/hibiki_02.mtn"));
		Assert.Null(arc.ReadArcFile("missing.png"));
	}

	[Fact]
	public void PicturesFadeInAndHoldTheScript()
	{
		Play.Start();
		MSScript_Com script = Play.Script;
		Play.Click(100, 600);
		UITexture bg = script.FindGameObjectList["BG01"].GetComponent<UITexture>();
		Assert.Equal(CScript.ScriptPM.Wait, script.ActiveScript.ScriptPlayMode);
		Play.Wait(30);
		// At 30 frames the fade is about half done; the text reaches the following line only once
		// the fade has ended, by frame 70.
		Assert.InRange(bg.color.a, 0.4f, 0.6f);
		Play.Click(100, 600);
		Assert.Equal("おはようございます。", Play.Text);
		Play.Wait(40);
		Assert.Equal(1f, bg.color.a);
		Assert.Equal("背景が出ました。", Play.Text);
		Assert.Equal(new Vector3(1280, 720, 1), bg.transform.localScale);

		Play.Click(100, 600);
		// The new picture is built in tmpGameObject at depth 1, above the old one. After its own
		// fade it takes over the BG01 entry and the old object leaves the scene.
		GameObject old = bg.gameObject, cg = script.tmpGameObject;
		Assert.Equal(1, cg.GetComponent<UITexture>().depth);
		Assert.Equal(new Vector3(1400, 800, 1), cg.transform.localScale);
		Play.Wait(70);
		Assert.Same(cg, script.FindGameObjectList["BG01"]);
		Assert.DoesNotContain(old, Host.scene);
		Assert.Equal("背景が変わりました。", Play.Text);
	}

	[Fact]
	public void SpriteIsSizedFromItsAtlasSprite()
	{
		Play.Start();
		GameObject grf = Play.Script.FindGameObjectList["TextWindowGrf"];
		Assert.Equal("textwindow", grf.GetComponent<UISprite>().spriteName);
		Assert.Equal(new Vector3(1184, 184, 1), grf.transform.localScale);
		Assert.Same(GameObject.Find("TextWindow").transform, grf.transform.parent);
	}
}
