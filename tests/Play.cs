using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The game as the start joins it, on a fresh copy of data/ for each test.</summary>
static class Play
{
	/// <summary>prepare may change the copy of data/ before the scene is built.</summary>
	public static string Start(Action<string> prepare = null)
	{
		string data = AppDomain.CurrentDomain.BaseDirectory;
		while (!Directory.Exists(Path.Combine(data, "data", "bin")))
		{
			data = Path.GetDirectoryName(data.TrimEnd('/', '\\'));
		}
		string copy = Path.Combine(Path.GetTempPath(), "game-" + Guid.NewGuid().ToString("N"));
		Copy(Path.Combine(data, "data"), copy);
		Application.dataPath = copy;
		if (prepare != null)
		{
			prepare(copy);
		}
		Host.Clear();
		GameScene.Build();
		return copy;
	}

	static void Copy(string from, string to)
	{
		Directory.CreateDirectory(to);
		foreach (string f in Directory.GetFiles(from))
		{
			File.Copy(f, Path.Combine(to, Path.GetFileName(f)));
		}
		foreach (string d in Directory.GetDirectories(from))
		{
			Copy(d, Path.Combine(to, Path.GetFileName(d)));
		}
	}

	public static MSScript_Com Script
	{
		get { return GameObject.Find("UI Root (2D)").GetComponent<MSScript_Com>(); }
	}

	public static string Text
	{
		get { return Script.SrcTextWindow.text; }
	}

	public static int Var(string name)
	{
		int value = 0;
		Script.H_Data.GetValue(name, ref value);
		return value;
	}

	/// <summary>Starts and clicks through the main script's two fades.</summary>
	public static void PastFades()
	{
		Start();
		Click(100, 600);
		Wait(70);
		Click(100, 600);
		Wait(70);
	}

	/// <summary>Clicks through the main script up to the CG viewer.</summary>
	public static void ToCgMode()
	{
		PastFades();
		for (int i = 0; i < 4; i++)
		{
			Click(100, 600);
		}
	}

	public static void Click(float x, float y, int button = 0, float wheel = 0f)
	{
		Host.Frame(new Vector3(x, y, 0), button, wheel);
	}

	public static void Wait(int frames, float x = 100, float y = 600)
	{
		for (int i = 0; i < frames; i++)
		{
			Host.Frame(new Vector3(x, y, 0));
		}
	}
}
