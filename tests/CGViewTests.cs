/*
 * Drives the CG viewer reached by Play.ToCgMode through clicks, wheel steps, held pointer
 * positions and direct calls on CGView, and reads the shown picture's scale and position through
 * the CGViewTexture entry. The first picture is 1600 by 900 at 100 percent zoom, so a width of
 * 1600 or 800 tells which entry is shown.
 */
using UnityEngine;
using Xunit;

public class CGViewTests
{
	static Transform Picture
	{
		get { return Play.Script.FindGameObjectList["CGViewTexture"].transform; }
	}

	[Fact]
	public void CgModeShowsTheListZoomsTogglesAndCloses()
	{
		Play.ToCgMode();
		Assert.Equal(3, Play.Script.CGModeFileList.Count);
		Assert.Equal(Play.Script.MSSCGDataPath, Play.Script.CGModeFileList[0][0]);
		Assert.Equal(new Vector3(1600, 900, 1), Picture.localScale);
		// A wheel step of -0.1 takes the zoom from 100 to 90 percent: 1600 × 0.9 = 1440 and 900 ×
		// 0.9 = 810.
		Play.Click(640, 360, -1, -0.1f);
		Assert.Equal(new Vector3(1440, 810, 1), Picture.localScale);

		GameObject button = Play.Script.FindGameObjectList["View_Button"];
		// Button 1 shows View_Button at the pointer, and button 2 hides it and clears
		// ViewButtonFlg.
		Play.Click(300, 200, 1);
		Assert.True(button.activeSelf);
		Assert.Equal(new Vector3(300, 200, 0), button.transform.localPosition);
		Play.Click(300, 200, 2);
		Assert.False(button.activeSelf);
		Assert.False(Play.Script.GetComponent<CGView>().ViewButtonFlg);

		Play.Script.gameObject.SendMessage("CGDraw_TypeSelect", button);
		Assert.Equal("cgv_typeb_n", button.GetComponent<UISprite>().spriteName);
		Assert.Equal(new Vector3(1296, 729, 1), Picture.localScale);
		Play.Click(640, 360);
		Assert.False(Picture.gameObject.activeSelf);
	}

	[Fact]
	public void CgDrawPlayWrapsOverTheRows()
	{
		Play.ToCgMode();
		CGView view = Play.Script.GetComponent<CGView>();
		view.CGDraw_Play(1, false);
		Assert.Equal(800f, Picture.localScale.x);
		view.CGDraw_Play(1, false);
		Assert.Equal(1600f, Picture.localScale.x);
		view.CGDraw_Play(-1, false);
		Assert.Equal(800f, Picture.localScale.x);
		view.CGDraw_Play(1, true);
		Assert.Equal(1600f, Picture.localScale.x);
	}

	[Fact]
	public void ZoomStopsAtTenPercent()
	{
		Play.ToCgMode();
		for (int i = 0; i < 12; i++)
		{
			// Twelve steps of 10 from 100 would go below zero, but the zoom stops at 10, so the
			// width is 1600 × 0.1 = 160.
			Play.Click(640, 360, -1, -0.1f);
		}
		Assert.Equal(10, Play.Script.GetComponent<CGView>().ZoomSize);
		Assert.Equal(160f, Picture.localScale.x);
	}

	[Fact]
	public void PanningIsClampedForWideAndNarrowPictures()
	{
		Play.ToCgMode();
		Play.Wait(40, 1280, 360);
		// Holding the pointer at an edge for 40 frames pans until the position sits half the
		// picture's width or height from the screen edge: 800 and 450 for the 1600 by 900 picture.
		Assert.Equal(Screen.width - 800f, Picture.localPosition.x);
		Play.Wait(40, 0, 360);
		Assert.Equal(800f, Picture.localPosition.x);
		Play.Wait(40, 640, 0);
		Assert.Equal(450f, Picture.localPosition.y);
		Play.Wait(40, 640, 720);
		Assert.Equal(Screen.height - 450f, Picture.localPosition.y);

		Play.Script.GetComponent<CGView>().CGDraw_Play(1, false);
		Play.Wait(40, 1280, 360);
		// For the 800 wide picture, the pointer at the right edge gives 400 and at the left edge
		// Screen.width - 400, the reverse of the wide case.
		Assert.Equal(400f, Picture.localPosition.x);
		Play.Wait(40, 0, 360);
		Assert.Equal(Screen.width - 400f, Picture.localPosition.x);
	}
}
