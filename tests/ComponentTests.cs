/*
 * Drives the running scene through Play and checks single UI and effect components by their
 * visible results: dragged positions and clamps, fading alpha, popup menu items, sprites built
 * from an atlas, and small click and animation scripts. Each test calls Play.Start first, so no
 * state carries over between tests.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class ComponentTests
{
	[Fact]
	public void WindowsDragWithinTheirClamps()
	{
		Play.Start();
		Play.Wait(1);
		GameObject window = GameObject.Find("TextWindow");
		// The first drag of (30, 0) lands at (70, 220). The second drag of (100, -100) gives y 184
		// rather than 120, and x follows the screen width, so both axes hit their limits.
		window.SendMessage("OnDrag", new Vector2(30, 0));
		Assert.Equal(new Vector3(70, 220, 0), window.transform.localPosition);
		window.SendMessage("OnDrag", new Vector2(100, -100));
		Assert.Equal(new Vector3(Screen.width - 1184, 184, 0), window.transform.localPosition);

		GameObject view = GameObject.Find("Live2DView");
		view.SendMessage("OnDrag", new Vector2(-500, 0));
		view.SendMessage("OnDrag", new Vector2(100, 300));
		Assert.Equal(new Vector3(300, -200, 0), view.transform.localPosition);
		// The view's position and its BoxCollider center are both checked after the two drags, so
		// the collider has to track the view.
		Assert.Equal(new Vector3(-460, 360, 0), ((BoxCollider)view.collider).center);

		GameObject mover = GameObject.Find("MoveObject");
		mover.SendMessage("OnDrag", new Vector2(-200, 1000));
		Assert.Equal(new Vector3(10, 704, 0), mover.transform.localPosition);
		mover.SendMessage("OnDrag", new Vector2(2000, -1000));
		// A large drag in each direction shows all four limits of the mover: x 10 and y 704 first,
		// then Screen.width - 146 and y 16.
		Assert.Equal(new Vector3(Screen.width - 146, 16, 0), mover.transform.localPosition);
	}

	[Fact]
	public void MsParentPingPongsTheAlpha()
	{
		Play.Start();
		UITexture texture = GameObject.Find("FadeTexture").GetComponent<UITexture>();
		Play.Wait(30);
		// Alpha is near 0.5 after 30 waits, near 1 after 60 and back near 0.5 after 90, so it
		// rises and then falls again instead of wrapping.
		Assert.InRange(texture.color.a, 0.45f, 0.55f);
		Play.Wait(30);
		Assert.InRange(texture.color.a, 0.95f, 1f);
		Play.Wait(30);
		Assert.InRange(texture.color.a, 0.45f, 0.55f);
	}

	[Fact]
	public void MenuNamesItsItemsAndTakesSelections()
	{
		Play.Start();
		GameObject sprite = GameObject.Find("MENU/Sprite");
		Assert.Equal(new[] { "フルスクリーン表示", "タイトルに戻る", "閉じる" }, GameObject.Find("MENU").GetComponent<UIPopupList>().items);
		PopUP_Mode mode = sprite.GetComponent<PopUP_Mode>();
		// Reads the private field by reflection to check that PopUP_Mode holds the sc_PopupMenu
		// component on the same sprite.
		Assert.Same(sprite.GetComponent<sc_PopupMenu>(), typeof(PopUP_Mode).GetField("_sc_PopupMenu", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(mode));
		// The selection string is not one of the three menu items, and handling it must still not
		// throw.
		Assert.Null(Record.Exception(() => sprite.SendMessage("OnSelectionChange", "開く")));
	}

	[Fact]
	public void FxAtlusMakesFindsAndHidesSprites()
	{
		Play.Start();
		fx_Atlus fx = GameObject.Find("fx_Atlus").GetComponent<fx_Atlus>();
		fx.LoadAtlus("TextWindowAtlas");
		fx.CreateUISprite("Icon", "hogehoge", "fx_Atlus", 3, 5, 6);
		UISprite icon = fx.FindSprite(null, "Icon");
		Assert.Equal(new Vector3(64, 64, 0), icon.transform.localScale);
		Assert.Equal(new Vector3(5, 6, 0), icon.transform.localPosition);
		Assert.Equal(3, icon.depth);
		Assert.Null(fx.FindSprite(null, "Other"));
		// The name "Ic" still hides "Icon", so SpriteVisible does not need an exact name match.
		fx.SpriteVisible("Ic", false);
		Assert.False(icon.enabled);
	}

	[Fact]
	public void SmallScriptsDoTheirOneJob()
	{
		Play.Start();
		StringWriter output = new StringWriter();
		TextWriter console = Console.Out;
		// Console output is captured so the click log can be checked. The finally block restores
		// the old writer even when an assertion or a call throws.
		Console.SetOut(output);
		int copies;
		try
		{
			Play.Wait(1);
			GameObject.Find("Piece").SendMessage("OnClick");
			// Clones are counted before the click, so the check below expects exactly one new
			// clone, placed at Vector3.right.
			copies = Host.scene.Count(o => o.name == "TextWindowAtlas(Clone)");
			Play.Click(100, 600);
		}
		finally
		{
			Console.SetOut(console);
		}
		Assert.Contains("Piece was clicked.", output.ToString());
		UISprite sprite = GameObject.Find("MENU/Sprite").GetComponent<UISprite>();
		Assert.Equal("hogehoge", sprite.spriteName);
		Assert.Equal(UIWidget.Pivot.Center, sprite.pivot);
		Assert.Equal(copies + 1, Host.scene.Count(o => o.name == "TextWindowAtlas(Clone)"));
		Assert.Equal(Vector3.right, Host.scene.Last(o => o.name == "TextWindowAtlas(Clone)").transform.position);
		Assert.Equal(WrapMode.PingPong, GameObject.Find("Animated").GetComponent<Animation>().wrapMode);
	}
}
