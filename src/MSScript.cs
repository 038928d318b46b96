/*
 * Loads text script files into cleaned line lists, then steps through the active one line by line,
 * dispatching each line's bracketed command by reflection to a public parameterless method of the
 * concrete subclass. LoadScript builds a ScriptDesc with named index positions. SetActiveScript
 * picks which one PlayScript advances, and Update drives PlayScript from clicks and a timer.
 * Invoked commands read the shared ScriptCom and ScriptArg fields set just before they run, and
 * redirect flow by moving the active script's pc, with Kakko_GoOut finding where a braced block
 * ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using System.IO;
using System.Text.RegularExpressions;
using System.Text;

public abstract class MSScript : CScript
{
	public char Cg_Type;
	public char[] Cg_TypeList = { 'a', 'b', 'c', 'd' };
	//[statment]ステートメント名 パラメーター の分解用
	public Type MSScriptType;

	//スクリプトのデータリストを保持する
	public List<ScriptDesc> ScriptList = new List<ScriptDesc>();
	public ScriptDesc ActiveScript;

	public string ScriptCom;
	public string[] ScriptArg;
	//CG_Mode使用時のftoa_http JSONファイル名を格納しておく配列
	public List<String[]> CGModeFileList = new List<string[]>();
	//入力を無効化したボタンを保持しておくリスト
	public List<GameObject> ChgButtonList = new List<GameObject>();
	[NonSerialized]
	public MSScript_Com Script_Com;
	[NonSerialized]
	public GameObject L2Do;

	public abstract ScriptExec PutText();

	//{}対応構造体
	public class CLogicStack
	{
		public bool Flag;
		public string LogicType;
		public int pc_BreakPoint;
	}

	//スクリプト毎のデータ保持用クラス
	public class ScriptDesc
	{
		public string Name;
		public int pc;

		public int bfpc;
		public Stack<int> Stack_pc = new Stack<int>();
		public List<string> ScriptData = new List<string>();
		public Stack<CLogicStack> Script_LogicStack = new Stack<CLogicStack>();

		public string ExecScript;
		public string ExecScript_m;

		public ScriptPM ScriptPlay
		{
			set
			{
				// Pushes the current mode before replacing it, so a later ReturnScrPlayMode
				// restores it; each set needs one matching return.
				SPModeStack.Add(ScriptPlayMode);
				ScriptPlayMode = value;
			}
		}

		/// <summary>
		/// ScriptPlayModeをSPModeStackから1つ取ってきて戻す
		/// </summary>
		public void ReturnScrPlayMode()
		{
			// Requires an earlier ScriptPlay set, since an empty list makes this index -1 and the
			// call throws.
			ScriptPlayMode = SPModeStack[SPModeStack.Count-1];
			SPModeStack.RemoveAt(SPModeStack.Count-1);
		}
		//現在の値を保持しておき、動かしたい値に変更する用
		private List<ScriptPM> SPModeStack = new List<ScriptPM>();

		public ScriptPM ScriptPlayMode;
		//リフレクション用
		public MethodInfo mi;

		public List<CScriptIndex> ScriptIndex = new List<CScriptIndex>();
		/// <summary>
		/// Sets pc to the line of the first index with this exact name; an unknown name leaves pc
		/// unchanged.
		/// </summary>
		public void JumpScriptIndex(string Idname)
		{
			foreach (CScriptIndex item in ScriptIndex)
			{
				if (item.IndexName == Idname)
				{
					pc = item.Index_pc;
					break;
				}
			}
		}
	}
	public class CScriptIndex
	{
		public int Index_pc;
		public string IndexName;
	}


	public void MSScript_init()
	{
		Cg_Type = 'a';
		Cg_TypeList[0] = 'a';
		Cg_TypeList[1] = 'b';
		Cg_TypeList[2] = 'c';
		Cg_TypeList[3] = 'd';

		// The base init runs first, and MSScriptType is captured before any script plays, because
		// PlayScript resolves commands through it.
		CScript_init();

		MSScriptType = this.GetType();
		
		LoadScript("init.txt", "InitScript");
		// Active mode makes SetActiveScript run PlayScript at once, so the init script executes
		// before the main script replaces it as ActiveScript.
		SetActiveScript("InitScript", ScriptPM.Active);
		LoadScript("tomas15.txt", "MainScript");
		SetActiveScript("MainScript", ScriptPM.Active);
	}

	void Update()
	{
		// Hiding the text window also stops timed auto-advance.
		if (FindGameObjectList["TextWindow"].activeSelf == false)
		{
			ScriptFF = false;
		}
		//ScriptFlag制御
		if (ScriptFF == true)
		{
			//実行間隔管理
			if (ActionChkTime < Time.realtimeSinceStartup)
			{
				PlayScript();
				ActionChkTime = Time.realtimeSinceStartup + Actioninterval;
			}
		}
		
		if (Input.GetMouseButtonDown(0) == true)
		{
			GameObject HitObj = HitObjectChk();
			// A left click advances only an Active script, and only when it hits nothing or hits
			// the text window itself.
			if (ActiveScript.ScriptPlayMode == ScriptPM.Active)
			{
				if (HitObj == null)
				{
					PlayScript();
				}
				else if (HitObj.name == "TextWindow")
				{
					PlayScript();
				}
			}
		}
		else if (Input.GetMouseButtonDown(1) == true)
		{
			if (TextWindowViewHide)
			{
				FindGameObjectList["TextWindow"].SetActive(!FindGameObjectList["TextWindow"].activeSelf);
			}
		}
	}

	public void InputDisable(string type)
	{
		if(type == "ALLINPUT" || type == "BUTTON")
		{
			//入力がオンになってるボタンのみ
			foreach (KeyValuePair<string, GameObject> keyValue in FindGameObjectList)
			{
				// Only colliders that were enabled are disabled and recorded, so InputEnable
				// re-enables just those and not ones that were already off.
				if (keyValue.Value.collider != null)
				{
					if (keyValue.Value.collider.enabled == true)
					{
						keyValue.Value.collider.enabled = false;
						ChgButtonList.Add(keyValue.Value);
					}
				}
			}
		}
		if (type == "ALLINPUT" || type == "SCRIPT")
		{
			ActiveScript.ScriptPlay = ScriptPM.Stop;
		}
	}

	public void InputEnable(string type)
	{
		if (type == "ALLINPUT" || type == "BUTTON")
		{
			foreach (GameObject item in ChgButtonList)
			{
				item.collider.enabled = true;
			}
			ChgButtonList.Clear();
		}
		if (type == "ALLINPUT" || type == "SCRIPT")
		{
			// Pops the mode pushed by InputDisable's SCRIPT branch, so the two calls must be
			// paired.
			ActiveScript.ReturnScrPlayMode();
		}
	}
	//アクティブなスクリプトを変更
	public void SetActiveScript(string ScriptName, ScriptPM mode)
	{
		foreach (ScriptDesc sd in ScriptList)
		{
			// The first matching name wins; with no match ActiveScript and its mode stay as they
			// were.
			if (sd.Name == ScriptName)
			{
				ActiveScript = sd;
				ActiveScript.ScriptPlayMode = mode;

				if (mode == ScriptPM.Active)
				{
					PlayScript();
				}

				return;
			}
		}
	}

	public void CreateScriptDataFile(string filename)
	{
		byte[] data = File.ReadAllBytes(GetFilePath(filename));

		string newFilename = filename.Substring(0, filename.IndexOf('.') + 1) + "dat";

		List<byte> tt = new List<byte>();

		// Swaps each byte pair and inverts both bits; a trailing odd byte is copied unchanged.
		// Example: 41 42 43 becomes BD BE 43, and applying it again gives 41 42 43 back, so this
		// same transform both writes and reads the .dat form.
		for (int ii = 0; ii < data.Length - 1; ii += 2)
		{
			tt.Add((byte)(~(data[ii + 1])));
			tt.Add((byte)(~(data[ii])));
		}
		if (data.Length % 2 != 0)
		{
			tt.Add(data[data.Length - 1]);
		}
		File.WriteAllBytes(MSSDataPath + newFilename, tt.ToArray());
	}
	public List<byte> EncodeScriptFile(string filename)
	{
		byte[] data = File.ReadAllBytes(GetFilePath(filename));

		List<byte> tt = new List<byte>();

		for (int ii = 0; ii < data.Length - 1; ii += 2)
		{
			tt.Add((byte)(~(data[ii + 1])));
			tt.Add((byte)(~(data[ii])));
		}
		if (data.Length % 2 != 0)
		{
			tt.Add(data[data.Length - 1]);
		}
		return tt;
	}

	public void LoadScript(string filename, string ScriptName)
	{
		ScriptDesc sc_data = new ScriptDesc();

		sc_data.Name = ScriptName;
		String path = GetFilePath(filename);
		if (path == null)
		{
			//"dat"拡張子を読みに行ってみる
			string newFilename = filename.Substring(0, filename.IndexOf('.') + 1) + "dat";
			path = GetFilePath(newFilename);
			if(path == null)
			{
				return;
			}
		}
		else
		{
			CreateScriptDataFile(filename);
		}

		String Str = "";
		// Reads the .dat form through EncodeScriptFile, which reverses the transform and yields
		// the original UTF-8 text.
		List<byte> list = EncodeScriptFile(filename.Substring(0, filename.IndexOf('.') + 1) + "dat");
		Str = System.Text.Encoding.UTF8.GetString(list.ToArray());

		var sr = new StringReader(Str);
		// Strips full-width spaces, '|', spaces and tabs anywhere in a line plus everything from
		// "//" on, so "[Index] start // x" becomes "[Index]start"; lines left empty are dropped.
		var regex0 = new Regex("[　| |\t]|(//.*)"); 
		while (sr.Peek() >= 0)
		{
			string str = sr.ReadLine();
			str = regex0.Replace(str, string.Empty); 
			if (str.Length != 0)
			{
				sc_data.ScriptData.Add(str);
			}
		}

		while (true)
		{
			int ii = sc_data.ScriptData.IndexOf("/*");
			int jj = sc_data.ScriptData.IndexOf("*/");
			if (ii != -1 && jj != -1)
			{
				sc_data.ScriptData.RemoveRange(ii, jj - ii + 1);
			}
			else
			{
				break;
			}
		}
		ScriptList.Add(sc_data);
		sr.Close();

		int ChkIdx = 0;
		string KeyWord = "[Index]";
		for (int ii = 0; ii < sc_data.ScriptData.Count; ii++)
		{
			ChkIdx = sc_data.ScriptData[ii].IndexOf(KeyWord);
			if (ChkIdx >= 0)
			{
				CScriptIndex temp = new CScriptIndex();
				// For "[Index]start" at list position 7, the name is "start" and Index_pc is 7,
				// the position JumpScriptIndex will set.
				string[] str = sc_data.ScriptData[ii].Split(']');
				temp.Index_pc = ii;
				temp.IndexName = str[1];
				sc_data.ScriptIndex.Add(temp);
			}
		}
	}

	public void PutScriptCom(string Text)
	{
		Debug.Log(Text);
	}
	
	public string GetScriptCmd()
	{
		string temp;
		// Returns the text between the first '[' and first ']', or the short-command method name
		// when the line has no '['.
		int start = ActiveScript.ExecScript.IndexOf('[', 0);
		int end = ActiveScript.ExecScript.IndexOf(']', 0);
		if (start != -1)
		{
			temp = ActiveScript.ExecScript.Substring(start + 1, end - start - 1);
		}
		else
		{
			temp = "Script_ShortCom";
		}
		
		return temp;
	}
	public void PlayScript()
	{
		TextWindowViewHide = false;
		do
		{
			ScriptCom = "";
			ActiveScript.mi = null;
			switch (ActiveScript.ScriptPlayMode)
			{
			case ScriptPM.Stop:
				return;
			case ScriptPM.Over:
				return;
			}
			// pc is advanced as the line is read, so pc always points at the next line while a
			// command runs.
			ActiveScript.ExecScript = ActiveScript.ScriptData[ActiveScript.pc++];

			//"{"記号の以外の数
			//"}"記号はコントロールステートメントの終端としてスタックを1つ消化
			while (ActiveScript.ExecScript.IndexOf('}', 0) >= 0)
			{
				// Each closing-brace line pops one logic entry; for an HMF_IF entry pc jumps to
				// its stored break point before the next line is fetched.
				CLogicStack LogicStack = ActiveScript.Script_LogicStack.Pop();

				if (LogicStack.LogicType == "HMF_IF")
				{
					ActiveScript.pc = LogicStack.pc_BreakPoint;
				}

				ActiveScript.ExecScript = ActiveScript.ScriptData[ActiveScript.pc++];
			}

			//[CMD]処理部
			int start = ActiveScript.ExecScript.IndexOf('[', 0);
			int end = ActiveScript.ExecScript.IndexOf(']', 0);
			if (start != -1)
			{
				ScriptCom = ActiveScript.ExecScript.Substring(start + 1, end - start - 1);
				// GetMethod with a name finds only public methods on the runtime type; an unknown
				// name falls through to Script_ShortCom below.
				ActiveScript.mi = MSScriptType.GetMethod(ScriptCom);
				ActiveScript.ExecScript = ActiveScript.ExecScript.Remove(0, ActiveScript.ExecScript.IndexOf(']', 0) + 1);
			}
			if (ActiveScript.mi == null)
			{
				ActiveScript.mi = MSScriptType.GetMethod("Script_ShortCom");
			}
			
			// Arguments are the text after ']' split on commas, read by the invoked method through
			// ScriptArg.
			ScriptArg = ActiveScript.ExecScript.Split(',');
		}
		//(int) 0:戻る 方向 1:進む
		while ((int)ActiveScript.mi.Invoke(this, null) == 0) ;
	}

	public void ConvertScriptHensuu(string[] Arg)
	{
	}
	public int Kakko_GoOut(bool mode)
	{
		// Counts braces from the current line and returns the index just past the line where the
		// count first returns to zero. Example: from "{","a","}" at pc, the count goes 1,1,0 and
		// pc+3 is returned; a line without braces at pc returns pc+1.
		int Search_pc = ActiveScript.pc;
		int cnt = 0;
		for (; ActiveScript.ScriptData.Count > Search_pc; Search_pc++)
		{
			if (ActiveScript.ScriptData[Search_pc].IndexOf("{") >= 0)
			{
				cnt++;
			}
			if (ActiveScript.ScriptData[Search_pc].IndexOf("}") >= 0)
			{
				cnt--;
			}
			if (cnt == 0)
			{
				Search_pc += 1;
				break;
			}
		}
		if (mode)
		{
			// With mode set, each following "[HMF_ELSE]" block is skipped too; the post-increment
			// makes the first line read the one after the "[HMF_ELSE]" line.
			while (ActiveScript.ScriptData.Count > Search_pc && ActiveScript.ScriptData[Search_pc] == "[HMF_ELSE]")
			{
				while (ActiveScript.ScriptData.Count > Search_pc++)
				{
					if (ActiveScript.ScriptData[Search_pc].IndexOf("{") >= 0)
					{
						cnt++;
					}
					if (ActiveScript.ScriptData[Search_pc].IndexOf("}") >= 0)
					{
						cnt--;
					}
					if (cnt == 0)
					{
						Search_pc += 1;
						break;
					}
				}
			}
		}
		return Search_pc;
	}
}
