/*
 * Checks the Live2D components on a started scene: model, texture and motion loading from the
 * archive or from Resources, the motion queue and its sound, the static motion clock and speed,
 * and drawing and blinking in L2DLoad and main. Private fields are read by reflection through
 * Field.
 */
using System;
using System.IO;
using System.Reflection;
using live2d;
using UnityEngine;
using Xunit;

public class Live2DTests
{
	/// <summary>
	/// Reads a private instance field by name. A wrong name makes GetField return null, and the
	/// test then fails with a NullReferenceException.
	/// </summary>
	static object Field(object target, string name)
	{
		return target.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(target);
	}

	static Live2DDraw Draw
	{
		// Looks the component up on every access, so each test gets the one from its own scene.
		get { return GameObject.Find("Live2DView").GetComponent<Live2DDraw>(); }
	}

	[Fact]
	public void ModelFromTheArchivePlaysItsQueueOnTheSharedClock()
	{
		Play.PastFades();
		Live2DDraw l2d = Draw;
		Assert.Equal(new[] { "motions/hibiki_01.mtn", "motions/hibiki_02.mtn" }, l2d.Motion_Filename);
		Assert.Equal(256, l2d.textures[0].width);

		for (int i = 0; i < 3; i++)
		{
			// Three clicks leave one motion in the queue and start its audio.
			Play.Click(100, 600);
		}
		Assert.Single(l2d.MotionQue);
		Assert.True(l2d.audio.isPlaying);
		Play.Wait(30);
		Live2DModelUnity model = l2d.live2DModel;
		Assert.Equal(1f, model.getPartsOpacity("PARTS_01_ARM_L_02"));
		Assert.Equal(0f, model.getPartsOpacity("PARTS_01_ARM_L_01"));
		Assert.NotEqual(0f, model.getParamFloat("PARAM_HAIR_FRONT"));
		// Front hair is expected to follow the head angle: PARAM_HAIR_FRONT equals PARAM_ANGLE_X
		// times 0.1 to four decimals.
		Assert.Equal(model.getParamFloat("PARAM_ANGLE_X") * 0.1f, model.getParamFloat("PARAM_HAIR_FRONT"), 4);
		Play.Wait(40);
		Assert.Empty(l2d.MotionQue);
		long clock = Live2DDraw.MotionCount;
		Play.Wait(1);
		// MotionCount is static and shared by all instances, and it grows by 8 over one Wait.
		Assert.Equal(clock + 8, Live2DDraw.MotionCount);
		l2d.ModelRead_Start();
		// A second ModelRead_Start still leaves two file names, so reading again does not append
		// duplicates.
		Assert.Equal(2, l2d.Motion_Filename.Count);
	}

	[Fact]
	public void ModelFallsBackToResourcesWhenTheArchiveLacksIt()
	{
		string data = Play.Start(d =>
		{
			// The archive is replaced by a four-byte file, and the physics file is renamed, with
			// the model JSON updated to match. Loading must then come from Resources.
			File.WriteAllBytes(Path.Combine(d, "bin", "t15arc.dat"), new byte[4]);
			string model = Path.Combine(d, "Resources", "hibiki.model.json");
			File.Move(Path.Combine(d, "Resources", "hibiki.physics.json"), Path.Combine(d, "Resources", "other.physics.json"));
			File.WriteAllText(model, File.ReadAllText(model).Replace("hibiki.physics", "other.physics"));
		});
		Live2DDraw l2d = Draw;
		Assert.Equal(256, l2d.textures[0].width);
		Assert.Equal(File.ReadAllBytes(Path.Combine(data, "Resources", "motions", "hibiki_02.mtn.bytes")), l2d.mtnFiles[1]);
		Assert.NotNull(l2d.pose);
		Assert.NotNull(l2d.physics);
		Assert.False(l2d.audio.isPlaying);
		l2d.Motion_AddQue("hibiki_02.mtn", false, 2f);
		l2d.MotionPlay_Que();
		Assert.Empty(l2d.MotionQue);
		Assert.True(l2d.audio.isPlaying);
		// Playing a queued motion with speed 2 sets the static MotionSpeed, which affects every
		// instance.
		Assert.Equal(2f, Live2DDraw.MotionSpeed);
	}

	[Fact]
	public void L2DLoadDrawsItsModel()
	{
		Play.Start();
		Play.Wait(1);
		L2DLoad load = GameObject.Find("L2DLoad").GetComponent<L2DLoad>();
		Live2DModelUnity model = (Live2DModelUnity)Field(load, "live2DModel");
		Assert.Same(load.texture, model.textures[0]);
		Assert.Equal(1, model.drawCount);
		// Expects one draw after a single wait, and a 2/900 scale in the first matrix element to
		// five decimals.
		Assert.Equal(2f / 900f, model.matrix[0, 0], 5);
	}

	[Fact]
	public void MainBlinksAndRestartsItsMotion()
	{
		string data = Play.Start();
		main m = GameObject.Find("main").GetComponent<main>();
		byte[] mtn = File.ReadAllBytes(Path.Combine(data, "Resources", "motions", "hibiki_02.mtn.bytes"));
		// A motion is put into main's private field so the test can check that it restarts.
		m.GetType().GetField("motion", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(m, Live2DMotion.loadMotion(mtn));
		float lowest = 1f;
		for (int i = 0; i < 300; i++)
		{
			Play.Wait(1);
			lowest = Math.Min(lowest, ((Live2DModelUnity)Field(m, "live2DModel")).getParamFloat("PARAM_EYE_L_OPEN"));
		}
		// Tracking the lowest eye-open value over 300 waits catches at least one blink.
		Assert.True(lowest < 0.5f);
		Assert.False(((MotionQueueManager)Field(m, "motionManager")).isFinished());
		// One draw per wait: 300 waits give a drawCount of 300.
		Assert.Equal(300, ((Live2DModelUnity)Field(m, "live2DModel")).drawCount);
	}
}
