using System;
using UnityEngine;
using System.IO;

/// <summary>
/// スクリプトコマンド群
/// [NAME]arg,arg,… の NAME と同じ名前の public メソッドを PlayScript が呼ぶ
/// 戻り値 0:次の行へ進む 1:そこで止まる
/// </summary>
public class MSScript_Com : MSScript
{
	void Awake()
	{
		MSScript_init();
	}

	public override ScriptExec PutText()
	{
		SrcTextWindow.text = ActiveScript.ExecScript;
		TextWindowViewHide = true;
		return ScriptExec.Step;
	}

	//コマンド無しの行はテキストとして表示し、クリック待ち
	public int Script_ShortCom()
	{
		PutText();
		return 1;
	}

	public int Index()
	{
		return 0;
	}

	public int JUMP()
	{
		ActiveScript.JumpScriptIndex(ScriptArg[0]);
		return 0;
	}

	public int END()
	{
		ActiveScript.ScriptPlayMode = ScriptPM.Over;
		return 1;
	}

	//[HMF_HENSUU]型名,変数名,初期値
	public int HMF_HENSUU()
	{
		H_Data.CreateHensuu(ScriptArg[0], ScriptArg[1], Convert.ChangeType(ScriptArg[2], Type.GetType(ScriptArg[0])));
		return 0;
	}

	public int HMF_CALC()
	{
		Calculator(ActiveScript.ExecScript);
		return 0;
	}

	/// <summary>
	/// 条件が真なら"{"を飛ばしてブロックへ入り、"}"で全ての[HMF_ELSE]ブロックの後へ抜ける
	/// 偽ならブロックの次の行（[HMF_ELSE]があればそこ）へ
	/// </summary>
	public int HMF_IF()
	{
		CLogicStack LogicStack = new CLogicStack();
		LogicStack.Flag = judgment(ActiveScript.ExecScript);
		LogicStack.LogicType = "HMF_IF";
		if (LogicStack.Flag)
		{
			LogicStack.pc_BreakPoint = Kakko_GoOut(true);
			ActiveScript.Script_LogicStack.Push(LogicStack);
			ActiveScript.pc++;
		}
		else
		{
			ActiveScript.pc = Kakko_GoOut(false);
		}
		return 0;
	}

	//偽だった[HMF_IF]の後に来た時だけ実行される
	public int HMF_ELSE()
	{
		CLogicStack LogicStack = new CLogicStack();
		LogicStack.Flag = true;
		LogicStack.LogicType = "HMF_ELSE";
		ActiveScript.Script_LogicStack.Push(LogicStack);
		ActiveScript.pc++;
		return 0;
	}

	//[BG]ファイル名,オブジェクト名,親,Depth,x,y,フェード時間
	public int BG()
	{
		CreateTexture_NGUI(ScriptArg[0], ScriptArg[1], ScriptArg[2], int.Parse(ScriptArg[3]), ArgLocate(4), float.Parse(ScriptArg[6]), true);
		return FadeWait(float.Parse(ScriptArg[6]));
	}

	public int CG()
	{
		CreateTexture_NGUI2(ScriptArg[0], ScriptArg[1], ScriptArg[2], int.Parse(ScriptArg[3]), ArgLocate(4), float.Parse(ScriptArg[6]), true);
		return FadeWait(float.Parse(ScriptArg[6]));
	}

	//[SPRITE]アトラス名,スプライト名,オブジェクト名,親,Depth,x,y,フェード時間
	public int SPRITE()
	{
		CreateSprite_NGUI(ScriptArg[0], ScriptArg[1], ScriptArg[2], ScriptArg[3], int.Parse(ScriptArg[4]), ArgLocate(5), float.Parse(ScriptArg[7]), true);
		return FadeWait(float.Parse(ScriptArg[7]));
	}

	Vector3 ArgLocate(int idx)
	{
		return new Vector3(float.Parse(ScriptArg[idx]), float.Parse(ScriptArg[idx + 1]), 0f);
	}

	//フェードがある時はFxOver_～が呼ばれるまで待つ
	int FadeWait(float Ftime)
	{
		if (Ftime > 0.0f)
		{
			ActiveScript.ScriptPlay = ScriptPM.Wait;
			return 1;
		}
		return 0;
	}

	public void FxOver_PlayScript()
	{
		ActiveScript.ReturnScrPlayMode();
		PlayScript();
	}

	//同名の旧オブジェクトを新しいものと入れ替える
	public void FxOver_CGTrans()
	{
		if (tmpGameObject != null)
		{
			Destroy(FindGameObjectList[tmpGameObject.name]);
			FindGameObjectList[tmpGameObject.name] = tmpGameObject;
			tmpGameObject = null;
		}
		FxOver_PlayScript();
	}

	//[CG_MODE]リストファイル名 0行目はCGdataパス、1行目以降は1行1CG（差分a～dをカンマ区切り）
	public int CG_MODE()
	{
		CGModeFileList.Clear();
		CGModeFileList.Add(new string[] { MSSCGDataPath });
		foreach (string line in File.ReadAllLines(GetFilePath(ScriptArg[0])))
		{
			CGModeFileList.Add(line.Split(','));
		}
		FindGameObjectList["Panel_CGView"].SetActive(true);
		GetComponent<CGView>().CGDraw_Play(1, true);
		return 1;
	}

	public int L2D_LOAD()
	{
		L2Do = FindGameObjectList["Live2DView"];
		Live2DDraw l2d = L2Do.GetComponent<Live2DDraw>();
		l2d.InitData();
		l2d.ModelRead_Start();
		return 0;
	}

	//[L2D_MOTION]モーションファイル名,ループ,速度
	public int L2D_MOTION()
	{
		Live2DDraw l2d = L2Do.GetComponent<Live2DDraw>();
		l2d.Motion_change(ScriptArg[0], bool.Parse(ScriptArg[1]), true);
		l2d.SetMotionSpeed(float.Parse(ScriptArg[2]));
		return 0;
	}

	public int L2D_QUE()
	{
		L2Do.GetComponent<Live2DDraw>().Motion_AddQue(ScriptArg[0], bool.Parse(ScriptArg[1]), float.Parse(ScriptArg[2]));
		return 0;
	}
}
