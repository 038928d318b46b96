// The start: plays the Unity player's part. It builds the scene that the game's scripts look up,
// then reads one command a line from standard input and runs a frame for each (see README.md).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;

public static class GameScene
{
	static GameObject Make(string name, GameObject parent = null, float x = 0, float y = 0)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
		{
			go.transform.parent = parent.transform;
		}
		go.transform.localPosition = new Vector3(x, y, 0);
		return go;
	}

	static void Box(GameObject go, float cx, float cy, float w, float h)
	{
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.center = new Vector3(cx, cy, 0);
		box.size = new Vector3(w, h, 1);
	}

	/// <summary>Builds the scene with Application.dataPath set; "UI Root (2D)" wakes last, as Unity sets its inspector values first.</summary>
	public static void Build()
	{
		GameObject atlasPrefab = new GameObject("TextWindowAtlas");
		UIAtlas atlas = atlasPrefab.AddComponent<UIAtlas>();
		atlas.spriteList.Add(new UIAtlas.Sprite { name = "textwindow", outer = new Rect(0, 0, 1200, 200), inner = new Rect(8, 8, 1184, 184) });
		atlas.spriteList.Add(new UIAtlas.Sprite { name = "hogehoge", outer = new Rect(0, 200, 64, 64), inner = new Rect(0, 200, 64, 64) });
		Host.RegisterPrefab("TextWindowAtlas", atlasPrefab);

		GameObject camera = Make("Camera");
		camera.tag = "2D_Camera";
		camera.AddComponent<Camera>();

		GameObject root = Make("UI Root (2D)");
		root.SetActive(false);
		MSScript_Com script = root.AddComponent<MSScript_Com>();
		root.AddComponent<CGView>();

		GameObject back = Make("BackView_BG", root);
		Make("Hair", back);
		Make("Glass", back);
		Make("FrontView_BG", root);
		Make("BackView_Anchot", root);
		Make("FrontView_Anchot", root);
		Make("SurfaceTexture", root);
		GameObject transparent = Make("Live2DView_Transparent", root);
		Make("Hair", Make("BackView", transparent));
		Make("Hair", Make("FrontView", transparent));
		Make("Glass", transparent);
		Make("Slider", transparent);

		GameObject textWindow = Make("TextWindow", root, 40, 220);
		Box(textWindow, 600, -100, 1200, 200);
		textWindow.AddComponent<MoveWindow>();
		script.SrcTextWindow = Make("Label", textWindow, 20, -20).AddComponent<UILabel>();
		script.DebugTextWindow = Make("DebugLabel", root, 0, 720).AddComponent<UILabel>();

		GameObject panel = Make("Panel_CGView", root);
		GameObject cgTexture = Make("CGViewTexture", panel, 640, 360);
		cgTexture.AddComponent<UITexture>();
		Box(cgTexture, 0, 0, 1, 1);
		GameObject viewButton = Make("View_Button", panel);
		UIImageButton button = viewButton.AddComponent<UIImageButton>();
		button.target = viewButton.AddComponent<UISprite>();
		button.target.atlas = atlas;
		button.target.spriteName = "cgv_typea_n";
		viewButton.AddComponent<ButtonFxArg>();

		GameObject live2DView = Make("Live2DView", root);
		live2DView.AddComponent<Camera>();
		live2DView.AddComponent<Live2DDraw>();
		Box(live2DView, 1000, 460, 400, 400);
		live2DView.AddComponent<AudioSource>();
		live2DView.AddComponent<MoveL2DWindow>().Live2D_inWindowRect = new Rect(400, -200, -400, 200);

		GameObject menu = Make("MENU", root, 1100, 700);
		menu.AddComponent<UIPopupList>().items.AddRange(new[] { "", "", "" });
		GameObject menuSprite = Make("Sprite", menu);
		menuSprite.AddComponent<UISprite>().atlas = atlas;
		menuSprite.AddComponent<sc_PopupMenu>();
		menuSprite.AddComponent<PopUP_Mode>();

		GameObject piece = Make("Piece", null, 50, 680);
		Box(piece, 0, 0, 40, 40);
		piece.AddComponent<collider>();
		Make("Copy").AddComponent<copy>().prefab = atlasPrefab;
		Animation animation = Make("Animated").AddComponent<Animation>();
		animation.AddClip(new AnimationClip(), "idle");
		animation.AddClip(new AnimationClip(), "wave");
		animation.gameObject.AddComponent<testscript>();
		Ms_Parent fade = Make("Ms_Parent").AddComponent<Ms_Parent>();
		fade.GameObj = Make("FadeTexture");
		fade.GameObj.AddComponent<UITexture>();
		fade.EraseType = iTween.EaseType.linear;
		fade.LoopType = iTween.LoopType.pingPong;
		fade.ValueTo = 1f;
		fade.time = 1f;
		Make("MoveObject", null, 100, 100).AddComponent<MoveObject>();
		Make("fx_Atlus").AddComponent<fx_Atlus>();
		Make("NewBehaviourScript").AddComponent<NewBehaviourScript>();
		L2DLoad load = Make("L2DLoad").AddComponent<L2DLoad>();
		load.mocFile = Resources.Load<TextAsset>("hibiki.moc");
		load.texture = Resources.Load<Texture2D>("hibiki.2048/texture_00");
		main model = Make("main").AddComponent<main>();
		model.mocFile = load.mocFile;
		model.textures.Add(load.texture);

		root.SetActive(true);
	}
}

public static class Program
{
	static object Arg(string text)
	{
		float f;
		bool b;
		if (float.TryParse(text, out f))
		{
			return f;
		}
		if (bool.TryParse(text, out b))
		{
			return b;
		}
		return (object)GameObject.Find(text) ?? text;
	}

	static void Show()
	{
		foreach (GameObject go in Host.scene.Where(o => o.activeInHierarchy))
		{
			string line = go.name + " " + go.transform.position + " scale " + go.transform.localScale;
			UILabel label = go.GetComponent<UILabel>();
			UITexture texture = go.GetComponent<UITexture>();
			UISprite sprite = go.GetComponent<UISprite>();
			if (label != null)
			{
				line += " label \"" + label.text + "\"";
			}
			if (texture != null && texture.mainTexture != null)
			{
				line += " texture " + texture.mainTexture.width + "x" + texture.mainTexture.height + " alpha " + texture.color.a.ToString("0.00");
			}
			if (sprite != null)
			{
				line += " sprite " + sprite.spriteName;
			}
			Console.WriteLine(line);
		}
	}

	public static void Main(string[] args)
	{
		Application.dataPath = Path.GetFullPath(args.Length > 0 ? args[0] : "data");
		GameScene.Build();
		UILabel text = GameObject.Find("UI Root (2D)").GetComponent<MSScript_Com>().SrcTextWindow;
		string shown = null;
		Vector3 mouse = new Vector3(0, 0, 0);
		string line;
		while (true)
		{
			if (text.text != shown)
			{
				shown = text.text;
				Console.WriteLine("text: " + shown);
			}
			if ((line = Console.ReadLine()) == null)
			{
				break;
			}
			string[] w = Regex.Matches(line, "\"[^\"]*\"|\\S+").Cast<Match>().Select(m => m.Value.Trim('"')).ToArray();
			if (w.Length == 0)
			{
				continue;
			}
			Console.WriteLine("> " + line);
			int button = -1;
			float wheel = 0f;
			switch (w[0])
			{
			case "quit":
				return;
			case "show":
				Show();
				continue;
			case "click":
			case "rclick":
			case "mclick":
				button = w[0] == "click" ? 0 : w[0] == "rclick" ? 1 : 2;
				mouse = new Vector3(float.Parse(w[1]), float.Parse(w[2]), 0);
				break;
			case "move":
				mouse = new Vector3(float.Parse(w[1]), float.Parse(w[2]), 0);
				break;
			case "wheel":
				wheel = float.Parse(w[1]);
				break;
			case "drag":
				GameObject dragged = GameObject.Find(w[1]);
				dragged.SendMessage("OnMouseDrag");
				dragged.SendMessage("OnDrag", new Vector2(float.Parse(w[2]), float.Parse(w[3])));
				break;
			case "send":
				GameObject.Find(w[1]).SendMessage(w[2], w.Length > 3 ? Arg(w[3]) : null);
				break;
			case "wait":
				for (int i = 1; i < int.Parse(w[1]); i++)
				{
					Host.Frame(mouse);
				}
				break;
			default:
				Console.WriteLine("unknown command: " + w[0]);
				continue;
			}
			Host.Frame(mouse, button, wheel);
		}
	}
}
