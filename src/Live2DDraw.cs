/*
 * Loads a Live2D model described by a JSON settings file, together with its textures, motions,
 * optional sounds, pose and physics. Each file is read from the archive through
 * ArcFileData.ReadArcFile, and Resources is used when that returns null. InitData must run first
 * because it sets _MSScript_Com and the motion manager. OnPostRender then draws the model, starts
 * the next queued motion when the current one ends, and advances the Live2D clock once per frame
 * by scaled delta time.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Text.RegularExpressions;


using live2d;
using live2d.framework;

public class Live2DDraw : MonoBehaviour {
	MSScript_Com _MSScript_Com;

	public Live2DModelUnity live2DModel;
	public Texture2D[] textures;
	/// <summary>
	/// One entry per motion across all groups, index-aligned with Motion_Filename, soundFiles,
	/// mtnFadeines and mtnFadeoutes.
	/// </summary>
	public byte[][] mtnFiles;
	public Value json;
	int[] mtnFadeines;
	int[] mtnFadeoutes;
	AudioClip[] soundFiles;
	public List<string> Motion_Filename = new List<string>();

	public TextAsset poseFile;
	public L2DPose pose;

	public TextAsset physicsFile;
	public L2DPhysics physics;

	public Live2DMotion motion;
	public MotionQueueManager motionManager;
	
	/// <summary>
	/// Static, so one speed scales the shared Live2D clock for every instance.
	/// </summary>
	static public float MotionSpeed = 1f;

	public float ModelScalel = 2.5f;
	public float L2dModelleft = 280f;
	public float L2dModelright = -1000f;
	public float L2dModeltop = 0f;
	public float L2dModelbottom = 720f;
	
	public Matrix4x4 live2DCanvasPos;
	
	public struct L_Motion
	{
		public string MotionName;
		public bool LoopFlg;
		public float MotionSpeed;
	}
	
	public List<L_Motion> MotionQue = new List<L_Motion>();
	public int motioncnt;
	public float height;
	public float width;

	static public long MotionCount;

	/// <summary>
	/// Frame in which the clock last advanced, with -1 meaning it has not started; being static, it
	/// lets the clock advance only once per frame however many times OnPostRender runs.
	/// </summary>
	static int bframecount = -1;

	public void SetMotionSpeed(float MSpeed)
	{
		MotionSpeed = MSpeed;
	}


	public void InitData()
	{
		GameObject ROOT_UI_2D = GameObject.Find("UI Root (2D)");
		_MSScript_Com = ROOT_UI_2D.GetComponent<MSScript_Com>();

		motionManager = new MotionQueueManager();


		// live2dの時間に　デルタタイム（直前のフレームから経過した時間。秒単位の浮動小数点数）を使用して、フレーム処理をする

		if(bframecount == -1){
			UtSystem.setUserTimeMSec((long)(Time.deltaTime * 1000));
			bframecount = Time.frameCount;
		}



	}

	/// <summary>
	/// Loads the fixed settings file and starts its first motion without looping; InitData must
	/// already have run.
	/// </summary>
	public void ModelRead_Start(){
		ModelRead_FromJson("hibiki.model");
		motionManager = new MotionQueueManager();
		motion = Live2DMotion.loadMotion(mtnFiles[0]);
		motionManager.startMotion(motion, false);
		
		float width = live2DModel.getCanvasWidth();
		live2DCanvasPos = Matrix4x4.Ortho(0, width, width, 0, -50.0f, 50.0f);
		MotionQue.Clear();
	}
	
	public void ModelRead_FromJson(string filename){
		MotionQue.Clear();
		Motion_Filename.Clear();
		
		// A null result means the file is not in the archive, so the settings are read from a
		// Resources text asset instead.
		byte[] buf = _MSScript_Com.ArcFileData.ReadArcFile(filename);
		
		if(buf != null){
			json = Json.parseFromString(Encoding.UTF8.GetString(buf));
		}else{
			TextAsset ModelText = Resources.Load(filename) as TextAsset;
			json = Json.parseFromString(ModelText.ToString());         
		}
		
		string modelfile = json.get ("model").toString();

		buf = _MSScript_Com.ArcFileData.ReadArcFile(modelfile);
		
		if(buf != null){
			live2DModel = Live2DModelUnity.loadModel(buf);
		}else{
			TextAsset ModelText = Resources.Load(modelfile) as TextAsset;
			live2DModel = Live2DModelUnity.loadModel(ModelText.bytes);
		}

		int texN = json.get ("textures").getVector(null).Count;
		
		textures = new Texture2D[texN];

		// Only the first texture is probed, so either all textures come from the archive or all
		// come from Resources, with the .png suffix dropped to form the resource path.
		if(_MSScript_Com.ArcFileData.ReadArcFile(json.get("textures").get(0).toString()) != null){
			for (int i=0;i<texN;i++)
			{
				textures[i] = new Texture2D(0,0);
				textures[i].LoadImage(_MSScript_Com.ArcFileData.ReadArcFile(json.get("textures").get(i).toString()));
				
				live2DModel.setTexture(i,textures[i]);
			}
		}else{
			for (int i=0;i<texN;i++)
			{
				string texfile = Regex.Replace(json.get("textures").get(i).toString(), ".png$", string.Empty);
				textures[i] = Resources.Load(texfile, typeof(Texture2D)) as Texture2D;
				live2DModel.setTexture(i,textures[i]);
			}
		}
		

		// Two passes over the motion groups: the first totals their entries to size the arrays and
		// the second fills them. With groups of 2 and 3 motions the arrays hold 5 entries, and the
		// second group lands at indices 2 to 4.
		Dictionary<string, Value> mtnDic = (json.get("motions").getMap(null));
		int mtnN = 0;
		int mtnCount = 0;
		string[] mtnList = new string[mtnDic.Count];
		foreach(KeyValuePair<string,Value> kv in mtnDic)
		{
			
			mtnList[mtnN] = kv.Key;
			mtnCount += (json.get("motions").get(mtnList[mtnN])).getVector(null).Count;
			mtnN++;
		}
		
		mtnFiles = new byte[mtnCount][];
		soundFiles = new AudioClip[mtnCount];
		
		mtnFadeines = new int[mtnCount];
		mtnFadeoutes = new int[mtnCount];

		mtnN = 0;
		mtnCount = 0;
		
		foreach(KeyValuePair<string,Value> kv in mtnDic)
		{
			Value mtnValue = json.get("motions").get(mtnList[mtnN]);
			
			int mtnValCount = mtnValue.getVector(null).Count;
			
			for (int i=0;i<mtnValCount;i++)
			{
				
				Motion_Filename.Add(mtnValue.get(i).get("file").toString());

				mtnFiles[mtnCount] = _MSScript_Com.ArcFileData.ReadArcFile(Motion_Filename[Motion_Filename.Count-1]);
				
				if(mtnFiles[mtnCount] == null){
					TextAsset mtnFileText = Resources.Load(mtnValue.get(i).get("file").toString()) as TextAsset;
					mtnFiles[mtnCount] = mtnFileText.bytes;
				}
				

				// Sounds are optional and load only from Resources, with a .mp3 or .wav suffix
				// dropped; when the key is absent the entry stays null and Motion_change plays no
				// audio.
				if(mtnValue.get(i).getMap(null).ContainsKey("sound")){
					string soundfilename = Regex.Replace(Regex.Replace(mtnValue.get(i).get("sound").toString(), ".mp3$", string.Empty),".wav$", string.Empty);
					soundFiles[mtnCount] = Resources.Load(soundfilename, typeof(AudioClip)) as AudioClip;
				}
				
				if(mtnValue.get(i).getMap(null).ContainsKey("fade_in")){
					mtnFadeines[mtnCount] = int.Parse(mtnValue.get(i).get("fade_in").toString());
				}
				
				if(mtnValue.get(i).getMap(null).ContainsKey("fade_out")){
					mtnFadeoutes[mtnCount] = int.Parse(mtnValue.get(i).get("fade_out").toString());
				}
				mtnCount++;
			}
			
			mtnN++;
		}

	// load pose file
		if(json.getMap(null).ContainsKey("pose")){
			
			Value poseValue = json.get("pose");

			if(_MSScript_Com.ArcFileData.ReadArcFile(poseValue.toString()) != null){
				byte[] posefile = _MSScript_Com.ArcFileData.ReadArcFile(poseValue.toString());
				// Each byte is widened to one char, with no text decoding, to form the char array
				// that L2DPose.load takes.
				char[] s = new char[posefile.Length];
				for (int i = 0; i < posefile.Length; i++) {
					s[i] = (char)posefile[i];
				}
				pose = L2DPose.load(s);
			}else{
				poseFile = Resources.Load(Regex.Replace(poseValue.toString(), ".json$", string.Empty), typeof(TextAsset)) as TextAsset;
				char[] s = poseFile.text.ToCharArray(); 
				pose = L2DPose.load(s);
			}
		}
		
	
	// load physics file

		if(json.getMap(null).ContainsKey("physics")){
			Value physicsValue = json.get("physics");

			if(_MSScript_Com.ArcFileData.ReadArcFile(physicsValue.toString()) != null){
				byte[] phyfile = _MSScript_Com.ArcFileData.ReadArcFile(physicsValue.toString());
				char[] s = new char[phyfile.Length];
				for (int i = 0; i < phyfile.Length; i++) {
					s[i] = (char)phyfile[i];
				}
				physics = L2DPhysics.load(s);
			}else{
				physicsFile = Resources.Load(Regex.Replace(physicsValue.toString(), ".json$", string.Empty), typeof(TextAsset)) as TextAsset;
				char[] s = physicsFile.text.ToCharArray();
				physics = L2DPhysics.load(s);
			}
		}
		
		height = live2DModel.getCanvasHeight();
		width = live2DModel.getCanvasWidth();
	}

	void OnPostRender()
	{
		if (live2DModel == null){
			return;
		}

		// Screen.height / height times height reduces to Screen.height, so the square projection
		// spans Screen.height times ModelScalel. At 720 pixels and 2.5 that is 0 to 1800 with y
		// growing downward, and a larger ModelScalel draws the model smaller.
		Matrix4x4 projMtx = Matrix4x4.Ortho(0f, height * (Screen.height / height)*ModelScalel, height * (Screen.height / height)*ModelScalel, 0f, -0.5f, 0.5f);
		
		live2DModel.setMatrix(projMtx);

		if (motionManager != null){
			// When the current motion ends, the queue head starts with clearque false so the rest
			// of the queue survives; its speed is then applied and it is removed.
			if (motionManager.isFinished() && MotionQue.Count != 0){
				Motion_change(MotionQue[0].MotionName,MotionQue[0].LoopFlg,true,false);
				SetMotionSpeed(MotionQue[0].MotionSpeed);
				MotionQue.RemoveAt(0);
			}
	         //モーションの状態を更新し、Live2Dモデルに適用します
	        motionManager.updateParam(live2DModel);
		}

		// Pose and physics run after the motion so they act on the parameters it has set, and
		// update and draw then use the final values.
		if (pose != null){
			pose.updateParam(live2DModel);
		}

		if (physics != null){
			physics.updateParam(live2DModel);
		}

		live2DModel.update();
		live2DModel.draw();
		
		// Adds this frame's delta in milliseconds times MotionSpeed, so 0.016 s at speed 0.5 adds
		// 8 ms.
		if(Time.frameCount != bframecount) {
			MotionCount += (long)((Time.deltaTime ) *1000* MotionSpeed);
			UtSystem.setUserTimeMSec(MotionCount);

			bframecount = Time.frameCount;
		}
		
	}

	/// <summary>
	/// Only appends to the queue; playback starts through MotionPlay_Que or when OnPostRender sees
	/// the current motion finish.
	/// </summary>
	public void Motion_AddQue(string motion, bool loop, float speed){
		L_Motion Motion;
		Motion = new L_Motion();
		Motion.MotionName = motion;
		Motion.LoopFlg = loop;
		Motion.MotionSpeed = speed;
		MotionQue.Add(Motion);
	}

	public void MotionPlay_Que(){
		if(MotionQue.Count != 0){
			Motion_change(MotionQue[0].MotionName, MotionQue[0].LoopFlg, true,false);
			SetMotionSpeed(MotionQue[0].MotionSpeed);
			MotionQue.RemoveAt(0);
		}
	}

	/// <summary>
	/// Finds the first stored path whose file-name part equals mtn_Name, so the name needs the same
	/// extension as in the settings file. The motion is reloaded from its bytes with its fades and
	/// loop flag, and with playflg false it is only prepared in the motion field. The queue is
	/// cleared first by default, and any sound plays through the object's AudioSource.
	/// </summary>
	public void Motion_change(string mtn_Name, bool loopflg, bool playflg, bool clearque = true){
		
		if(clearque == true){
			MotionQue.Clear();
		}
		
		int mtnIndex = 0;
		
		foreach (string fname in Motion_Filename)
		{
			if (Path.GetFileName(fname) == mtn_Name){
				break;
			}
			mtnIndex++;
		}
		
		motion = Live2DMotion.loadMotion(mtnFiles[mtnIndex]);
		motion.setFadeIn(mtnFadeines[mtnIndex]);
		motion.setFadeOut(mtnFadeoutes[mtnIndex]);
		motion.setLoop(loopflg);
		
		if(playflg == true){
			motionManager.startMotion(motion, false);
			if(soundFiles[mtnIndex] != null){
				audio.clip = soundFiles[mtnIndex];
				audio.Play();
			}
		}
	}
}
