/*
 * Sets up and drives the display side of a Unity scene. CScript_init caches scene objects by name
 * in FindGameObjectList, sets the data folders and opens the resource archive. The
 * CreateTexture/CreateSprite methods then build NGUI widgets from loose files, archive entries or
 * atlas sprites, parent them under cached or found objects and register them back into the same
 * dictionary. A small recursive-descent evaluator (Calculator, judgment,
 * Calc/koucal/factor/gettalken) shares calcbuffer, stat, talken, idata and fdata, substitutes
 * variable values from H_Data and writes assignment results back. CScript_init must run before the
 * drawing, lookup and evaluation members, because it creates the dictionary, H_Data and the
 * archive reader.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System;
using System.Linq;
using System.IO;
using Microsoft.Win32;


public class CScript : MonoBehaviour
{


    #region Cscript Public Prop
    public UILabel  SrcTextWindow;
    public UILabel  DebugTextWindow;
    public GameObject SurfaceTexture;       //表示キャンパス用のGameObject

    public GameObject tmpGameObject;

    public UITexture lpUITxr;
    public bool     TextWindowViewHide;
    /// <summary>
    /// Filled only by LoadAtlus; CreateSprite_NGUI loads its own atlas on each call and does not
    /// read this field.
    /// </summary>
    UIAtlas Data_Atlus;

    /// <summary>
    /// Integer value of the last number token read by gettalken_i, which factor_i returns when
    /// talken is '@'; judgment and Calculator reset it to 0 together with stat.
    /// </summary>
    public int idata;
    /// <summary>
    /// Float counterpart of idata, filled by gettalken_f and read by factor_f.
    /// </summary>
    public float fdata;
    /// <summary>
    /// Current evaluator token: an operator or parenthesis character, or '@' when a number waits in
    /// idata/fdata or calcbuffer is used up, which ends every operator loop.
    /// </summary>
    public char talken;
    /// <summary>
    /// Index in calcbuffer of the next token that gettalken_i or gettalken_f will read.
    /// </summary>
    public int stat;
    #endregion

    /// <summary>
    /// Keys are either short aliases or full hierarchy paths; every widget created below is added
    /// under its ObjName, and Dictionary.Add throws if that key already exists.
    /// </summary>
    public Dictionary<string, GameObject> FindGameObjectList;   //ゲームオブジェクトの検索結果を格納

    public HMF H_Data;          //DLL化に際して実装下Sub
    /// <summary>
    /// Shared by GetObject, judgment and Calculator, and each of them replaces it with a new
    /// pattern before use.
    /// </summary>
    public Regex reg;


    /// <summary>
    /// スクリプト評価定義
    /// </summary>
    /// 
    public enum ScriptExec
    {
        Auto,
        Step
    }
    public enum ScriptPM
    {
        Stop,
        Active,
        Wait,
        Pause,
        Over
    }




    public bool ScriptFF;           //スクリプトの検索Flag


    
    /// <summary>
    /// 1フレーム毎の処理
    /// </summary>
    public float ActionChkTime;     //処理時間を積分
    public float Actioninterval;    //処理時定数



    public string UNITYDataPath;        //UnityEditorのデバッグで使用するdataパス
    public string MSSDataPath;          //MinoriScriptエンジンのdataパス
    public string MSSCGDataPath;        //MinoriScriptエンジンのCGdataパス

    public Texture2D cursorTexture;     //Mouse Cursorの画像

    /// <summary>
    /// レジストリ操作
    /// RegKeyで読み書きできます
    /// </summary>
    public RegistryKey RegKey;

    public CMsArcFileDesc ArcFileData;

    #region Cscript Function
    /// <summary>
    /// Only "Catch" and "Default" change the cursor; any other string does nothing. "Catch" uses
    /// the image loaded in CScript_init with its hotspot 16 pixels right and 16 down from the
    /// top-left, and "Default" passes null to restore the system cursor.
    /// </summary>
    public void ChgCursor(string type)
    {
        switch (type)
        {
            case "Catch":
                Cursor.SetCursor(cursorTexture, new Vector2(16, 16), CursorMode.Auto);
                break;
            case "Default":
                Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
                break;
        }
    }

    /// <summary>
    /// CScriptクラスが持ってるレジストリのパス情報
    /// レジストリにパス情報を持ってます。
    /// </summary>
    public string RegEntry = @"Software\Peltaria\";





    //コンストラクター
    public CScript()
    {
        // judgment and Calculator call Clear on these lists, so they must exist from construction
        // on.
        calcbuffer = new List<string>();
        calcbuffer2 = new List<string>();
    }


    /// <summary>
    /// Opens or creates the named subkey under HKEY_CURRENT_USER and keeps it in RegKey for later
    /// Set_RegData calls, then writes four fixed values: the int is stored as a DWORD, the string
    /// array as a multi-string and the byte array as binary.
    /// </summary>
    public void SetRegData(string KeyType, string KeyName)
    {

        //ユーザーのみ
        RegKey = Registry.CurrentUser.CreateSubKey(@"Software\Peltaria\" + KeyName);
        //文字列
        RegKey.SetValue("文字列", "StringValue");
        //数値
        RegKey.SetValue("数値", 100);
        //文字列型の配列
        string[] sampleArray = new string[] { "も", "に", "列" };
        RegKey.SetValue("配列", sampleArray);
        //byte型の配列
        byte[] sampleValue = new byte[] { 3, 1, 4 };
        RegKey.SetValue("バイナリ", sampleValue);
    }

    /// <summary>
    /// Writes one value into whichever key RegKey currently holds, opening a fixed default subkey
    /// first if SetRegData has not opened one; value is only read, so the caller's variable is
    /// unchanged.
    /// </summary>
    public void Set_RegData<T>(string KeyName, ref T value)
    {
        if (RegKey == null)
        {
            RegKey = Registry.CurrentUser.CreateSubKey(@"Software\Peltaria\Tomas_15");
        }
        RegKey.SetValue(KeyName, value);
    }





    /// <summary>
    /// CScript ControlClass初期化
    /// ここで、CScriptが使用する
    /// クラスのインスタンス化と
    /// そのインスタンスをdictionaryに登録してます。
    /// </summary>
    public void CScript_init()
    {
        // The cursor image is loaded only here, so ChgCursor("Catch") depends on this method
        // having run; Resources.Load returns null if the asset is missing.
        cursorTexture = Resources.Load<Texture2D>("cursor_catch");
        idata = 0;
        ActionChkTime = 0.0f;
        Actioninterval = 0.02f;
         
        // GameObject.Find returns null for absent or inactive objects, so entries can hold null
        // and the SetActive calls below then throw. The objects must be active at this point:
        // those deactivated below can later be reached only through this dictionary.
        FindGameObjectList = new Dictionary<string, GameObject>();

        FindGameObjectList.Add("Hair", GameObject.Find("BackView_BG/Hair"));
        FindGameObjectList.Add("Glass", GameObject.Find("BackView_BG/Glass"));
        // From here on the keys are full hierarchy paths, so a GetObject pattern such as "Hair"
        // matches the short alias and the long keys alike.
        FindGameObjectList.Add("Live2DView_Transparent/BackView/Hair", GameObject.Find("Live2DView_Transparent/BackView/Hair"));
        FindGameObjectList.Add("Live2DView_Transparent/FrontView/Hair", GameObject.Find("Live2DView_Transparent/FrontView/Hair"));
        FindGameObjectList.Add("Live2DView_Transparent/Glass", GameObject.Find("Live2DView_Transparent/Glass"));

        FindGameObjectList.Add("Live2DView_Transparent/Slider", GameObject.Find("Live2DView_Transparent/Slider"));
        // Deactivated only after being cached, because GameObject.Find cannot locate an inactive
        // object afterwards.
        FindGameObjectList["Live2DView_Transparent/Slider"].SetActive(false);

        FindGameObjectList.Add("Live2DView_Transparent/BackView", GameObject.Find("Live2DView_Transparent/BackView"));
        FindGameObjectList.Add("Live2DView_Transparent/FrontView", GameObject.Find("Live2DView_Transparent/FrontView"));

        FindGameObjectList.Add("TextWindow", GameObject.Find("TextWindow"));
        FindGameObjectList.Add("BackView_BG", GameObject.Find("BackView_BG"));
        FindGameObjectList.Add("FrontView_BG", GameObject.Find("FrontView_BG"));
        FindGameObjectList.Add("Panel_CGView", GameObject.Find("Panel_CGView"));
        FindGameObjectList.Add("CGViewTexture", GameObject.Find("CGViewTexture"));
        FindGameObjectList.Add("View_Button", GameObject.Find("View_Button"));
        FindGameObjectList.Add("BackView_Anchot", GameObject.Find("BackView_Anchot"));
        FindGameObjectList.Add("FrontView_Anchot", GameObject.Find("FrontView_Anchot"));
        FindGameObjectList.Add("Live2DView", GameObject.Find("Live2DView"));
        FindGameObjectList.Add("SurfaceTexture", GameObject.Find("SurfaceTexture"));
         SurfaceTexture = FindGameObjectList["SurfaceTexture"];

        // Starting visibility: the CG panel and both glass layers are hidden and the three hair
        // layers are shown.
        FindGameObjectList["Panel_CGView"].SetActive(false);
        FindGameObjectList["Hair"].SetActive(true);
        FindGameObjectList["Glass"].SetActive(false);

        FindGameObjectList["Live2DView_Transparent/BackView/Hair"].SetActive(true);
        FindGameObjectList["Live2DView_Transparent/FrontView/Hair"].SetActive(true);
        FindGameObjectList["Live2DView_Transparent/Glass"].SetActive(false);


        // Must exist before SetDataPath, which calls LoadArcFileInfo on it.
        ArcFileData = new CMsArcFileDesc();


        // Holds the variables that judgment and Calculator substitute by name.
        H_Data = new HMF();
        // In the editor the data root is a fixed local folder; a built player derives every path
        // from Application.dataPath.
        if (Application.isEditor)
        {
            SetDataPath(@"E:\WORKS\プログラム\UNITY\デバッグモード用データパス");
        }
        else
        {
            SetDataPath(null);
        }

    }






    /// <summary>
    /// データパスの初期化2014/05/09
    /// </summary>
    public void SetDataPath(string path)
    {
        // The chained assignment gives all three fields the same root with a trailing backslash,
        // and the += lines extend only the two engine paths. For "D:\data" the results are
        // "D:\data\", "D:\data\tomasbin\bin\" and "D:\data\tomasbin\cgdata\".
        if (path != null)
        {
            UNITYDataPath = MSSCGDataPath = MSSDataPath = path + @"\";
            MSSDataPath += @"tomasbin\bin\";
            MSSCGDataPath += @"tomasbin\cgdata\";
            // FileMode.Open throws FileNotFoundException when the archive is absent, which aborts
            // CScript_init in both branches.
            ArcFileData.LoadArcFileInfo(MSSDataPath + @"t15arc.dat");
        }
        else
        {
            // Here UNITYDataPath and MSSDataPath name the same bin folder, so GetFilePath checks
            // that folder twice.
            UNITYDataPath = MSSDataPath = Application.dataPath + @"/bin/";
            MSSCGDataPath = Application.dataPath + @"/cgdata/";
            ArcFileData.LoadArcFileInfo(MSSDataPath + @"t15arc.dat");
        }
    }

    #region LoadAtlus
    void LoadAtlus(string atlusname)
    {
        // Resources.Load returns null when no UIAtlas exists at that Resources path.
        Data_Atlus = Resources.Load<UIAtlas>(atlusname);
    }
    #endregion

    #region FindGameObjectList
    /// <summary>
    /// findgameobjectlist
    /// </summary>
    public List<KeyValuePair<string, GameObject>> GetObject(string IDName)
    {
        List<KeyValuePair<string, GameObject>> ReturnObj = new List<KeyValuePair<string, GameObject>>();
        // IDName is a regular expression, not a literal, and Match succeeds anywhere in the key.
        // "Hair" returns the "Hair" alias plus both full-path ".../Hair" entries, in dictionary
        // enumeration order; add ^ and $ for an exact key. An invalid pattern makes the Regex
        // constructor throw ArgumentException.
        reg = new Regex(IDName,RegexOptions.IgnoreCase | RegexOptions.Singleline );

        foreach (  KeyValuePair<string, GameObject> data in FindGameObjectList)
        {
            Match match = reg.Match(data.Key);
            if (match.Success)
            {
                ReturnObj.Add(data);
            }
        }
        return ReturnObj;
    }
    #endregion


    #region ScriptFxErr


    public void ScriptFxErr(string filename)
    {
        // Replaces the label's whole text; DebugTextWindow is never assigned in this class, so it
        // must be set from outside.
        DebugTextWindow.text = filename;
    }
    #endregion


    #region GetExistsFile
    /// <summary>
    ///ファイルパス情報を返す／無い場合はnull
    /// ファイル名の入力だけで行う
    /// </summary>
    public string GetFilePath(string filename)
    {
        // Loose files take priority over archive entries: UNITYDataPath is tried first, then
        // MSSDataPath. A null result tells the caller to fall back to ArcFileData.ReadArcFile.
        if (File.Exists(UNITYDataPath + filename))
        {
            return UNITYDataPath + filename;
        }
        else if (File.Exists(MSSDataPath + filename))
        {
            return MSSDataPath + filename;
        }
        else
        {
            return null;
        }
    }
    #endregion

    

    #region LoadGrfFromFile
    /// <summary>
    /// ファイルストリーム展開処理
    /// ここでファイル名とファイル情報
    /// を一致させる。
    /// 
    /// ファイル名の要求は拡張子付きが前提のため No Extends=>Crear
    /// </summary>
    public byte[] LoadGrfFromFile(string FileName)
    {
        // Reads the whole file at once; closing the BinaryReader also closes the FileStream under
        // it.
        FileStream fs = new FileStream(FileName, FileMode.Open, FileAccess.Read);
        BinaryReader br = new BinaryReader(fs);
        byte[] bs = br.ReadBytes((Int32)br.BaseStream.Length); // ファイルの終わりまで(すべて)読む
        br.Close();
        return bs;
    }
    #endregion




    /// <summary>
    //アルファ＝＞テクスチャの透明度に影響
    /// Ｚあたはテクスチャの前後位置に影響
    /// タイムパラメータ＝＞タイマーの設定に影響
    /// 
    /// テクスチャ描画処理（normal）
    /// MSSの場合は背景指定のみ
    /// 名前登録はHierarchyとGameObject名を引数に
    /// 拡張子付きでFileName
    /// hierarchyの親のみ入力（フルネーム指定不要）
    /// オブジェクト名
    /// Depth
    /// </summary>
    public void CreateTexture_NGUI(string FileName, string ObjName, string Hierarchy, int depth,Vector3 Locate,float Ftime, bool visible,bool fadewait=true)
    {
            // LoadImage resizes this 0x0 placeholder to the decoded image, so texture.width and
            // texture.height below are the image's pixel size.
            Texture2D texture = new Texture2D(0, 0);
            string FilePath = GetFilePath(FileName);
        //  アンチエイリアス
            texture.filterMode = FilterMode.Point;  //Point Low High
            // The archive lookup uses the exact FileName as key, extension included.
            if (FilePath == null)
            {
                texture.LoadImage(ArcFileData.ReadArcFile(FileName));
            }
            else
            {
                texture.LoadImage(LoadGrfFromFile(FilePath));
            }


            GameObject backgroundAlpha = new GameObject(ObjName);
            backgroundAlpha.SetActive(visible);
            GameObject tmp;
            // A cached key is tried first, which also reaches inactive parents. Otherwise
            // GameObject.Find looks the path up, and .transform throws NullReferenceException if
            // no active object matches.
            if (FindGameObjectList.TryGetValue(Hierarchy, out tmp))
            {
                backgroundAlpha.transform.parent = tmp.transform;
            }
            else
            {
               backgroundAlpha.transform.parent = GameObject.Find(Hierarchy).transform;
            }

            UITexture uiTexture = backgroundAlpha.AddComponent<UITexture>();
            uiTexture.mainTexture = texture;
            uiTexture.pivot = UIWidget.Pivot.TopLeft;
            uiTexture.depth = depth;

            // The localPosition on the next line supersedes this world reset, so Locate, relative
            // to the parent, is the final placement.
            backgroundAlpha.transform.position = new Vector3(0, 0, 0);
            backgroundAlpha.transform.localPosition = Locate;
            // Scale is set to the image's pixel size, e.g. a 512x256 image gets (512, 256, 1).
            backgroundAlpha.transform.localScale = new Vector3(texture.width, texture.height, 1);




            uiTexture.shader = Shader.Find("Sprites/Default");
            // The fade runs only for visible objects with a positive Ftime: alpha starts at 0 and
            // TweenAlpha raises it to 1 over Ftime seconds. Otherwise the widget appears at once,
            // or stays inactive when visible is false.
            if (visible && Ftime > 0.0f)
            {
                Color color = uiTexture.color;
                color.a = 0.0f;
                uiTexture.color = color;

                UITweener tw = TweenAlpha.Begin(backgroundAlpha, Ftime, 1.0f);
                #region FxRename
                // With fadewait the finished tween invokes the method named FxOver_PlayScript on
                // this component's GameObject by name; without it, nothing is notified when the
                // fade ends.
                if (fadewait)
                {
                    tw.eventReceiver = this.gameObject;
                    tw.callWhenFinished = "FxOver_PlayScript";
                }
                #endregion
            }
            // Dictionary.Add throws ArgumentException if ObjName is already registered, and by
            // then the GameObject already exists in the scene.
            FindGameObjectList.Add(ObjName, backgroundAlpha);
    }
    /// <summary>
    /// Same flow as CreateTexture_NGUI, but the image is a named sprite in an atlas loaded from
    /// Resources, so no file or archive entry is read.
    /// </summary>
    public void CreateSprite_NGUI(string AtlusName, string AtlusSprite, string ObjName, string Hierarchy, int depth, Vector3 Locate, float Ftime,bool visible,bool fadewait=true)
    {

        GameObject backgroundAlpha = new GameObject(ObjName);
        backgroundAlpha.SetActive(visible);
        GameObject tmp;
        if (FindGameObjectList.TryGetValue(Hierarchy, out tmp))
        {
            backgroundAlpha.transform.parent = tmp.transform;
        }
        else
        {
            backgroundAlpha.transform.parent = GameObject.Find(Hierarchy).transform;
        }
        UISprite uiSprite = backgroundAlpha.AddComponent("UISprite") as UISprite;
        UIAtlas atlas = Resources.Load<UIAtlas>(AtlusName);
        uiSprite.atlas = atlas;
        uiSprite.spriteName = AtlusSprite;
        uiSprite.pivot = UIWidget.Pivot.TopLeft;
        uiSprite.depth = depth;

        Vector3 Scale = backgroundAlpha.transform.localScale;
        // Size comes from the sprite's inner rectangle in the atlas: a 64x32 inner rect gives
        // localScale (64, 32, 1), with z left at a new GameObject's default of 1.
        Scale.x=uiSprite.GetAtlasSprite().inner.width;
        Scale.y=uiSprite.GetAtlasSprite().inner.height;
        backgroundAlpha.transform.localScale=Scale;

        backgroundAlpha.transform.position = new Vector3(0, 0, 0);
        backgroundAlpha.transform.localPosition = Locate;


        uiSprite.material.shader = Shader.Find("Sprites/Default");
        if (visible && Ftime > 0.0f)
        {
            Color color = uiSprite.color;
            color.a = 0.0f;
            uiSprite.color = color;

            UITweener tw = TweenAlpha.Begin(backgroundAlpha, Ftime, 1.0f);
            #region FxRename
            if (fadewait)
            {
                tw.eventReceiver = this.gameObject;
                tw.callWhenFinished = "FxOver_PlayScript";
            }
            #endregion

        }
            FindGameObjectList.Add(ObjName, backgroundAlpha);
    }


    //IN MOUSECLICK

    /// <summary>
    /// マウス位置のレイが当たったオブジェクトを返す
    /// </summary>
    public GameObject HitObjectChk()
    {
        RaycastHit hit;

        // Only enabled cameras are included. The first camera whose mouse ray hits any 3D collider
        // wins, even if another camera's hit is nearer; null means no ray hit anything.
        foreach (Camera mainCamera in Camera.allCameras)
        {
            Ray ray = mainCamera.ScreenPointToRay(Input.mousePosition);

            if (Physics.Raycast(ray, out hit))
            {
                return hit.collider.gameObject;
            }
        }

        return null;

    }

    #region CreateTextrue_NGUI2
    /// <summary>
    //アルファ＝＞テクスチャの透明度に影響
    /// Ｚあたはテクスチャの前後位置に影響
    /// タイムパラメータ＝＞タイマーの設定に影響
    /// テクスチャ描画処理（normal）
    /// MSSの場合はWindow内CGテクスチャ貼り付け
    /// 名前登録はHierarchyとGameObject名を引数に
    /// 拡張子付きでFileName
    /// hierarchyの親のみ入力（フルネーム指定不要）
    /// オブジェクト名
    /// Depth
    /// </summary>
    public void CreateTexture_NGUI2(string FileName, string ObjName,string Hierarchy,int depth,Vector3 Locate, float Ftime,bool visible, bool fadewait = true)
    {
        GameObject tmp;
        // For an already registered ObjName the new widget is drawn one level above the old one
        // and the depth argument is ignored: an existing depth of 5 gives 6. The old object must
        // carry a UITexture, or GetComponent returns null.
        bool Texist=FindGameObjectList.TryGetValue(ObjName, out tmp);
        if (Texist)
        {
            depth = tmp.GetComponent<UITexture>().depth + 1;
        }
        Texture2D texture = new Texture2D(0, 0);
        string FilePath = GetFilePath(FileName);
        texture.filterMode = FilterMode.Point;  //Point Low High
        //  アンチエイリアス
        if (FilePath == null)
        {
            texture.LoadImage(ArcFileData.ReadArcFile(FileName));
        }
        else
        {
            texture.LoadImage(LoadGrfFromFile(FilePath));
        }


        GameObject backgroundAlpha = new GameObject(ObjName);
        backgroundAlpha.SetActive(visible);
        GameObject parent;
        if (FindGameObjectList.TryGetValue(Hierarchy, out parent))
        {
            backgroundAlpha.transform.parent = parent.transform;
        }
        else
        {
            backgroundAlpha.transform.parent = GameObject.Find(Hierarchy).transform;
        }

        UITexture uiTexture = backgroundAlpha.AddComponent<UITexture>();
        uiTexture.mainTexture = texture;
        uiTexture.pivot = UIWidget.Pivot.TopLeft;
        uiTexture.depth = depth;

        backgroundAlpha.transform.position = new Vector3(0, 0, 0);
        backgroundAlpha.transform.localPosition = Locate;
        backgroundAlpha.transform.localScale = new Vector3(texture.width, texture.height, 1);


        uiTexture.shader = Shader.Find("Sprites/Default");
        if (visible && Ftime > 0.0f)
        {
            Color color = uiTexture.color;
            color.a = 0.0f;
            uiTexture.color = color;

            UITweener tw = TweenAlpha.Begin(backgroundAlpha, Ftime, 1.0f);
            #region FxRename
            if (fadewait)
            {
                tw.eventReceiver = this.gameObject;
                // Unlike the other creators, this one invokes FxOver_CGTrans on this GameObject
                // when the fade ends.
                tw.callWhenFinished = "FxOver_CGTrans";
            }
            #endregion
        }
        // A new name is registered and tmpGameObject is cleared. For an existing name the
        // dictionary keeps the old object and the new one is held only in tmpGameObject, which
        // avoids Dictionary.Add's duplicate-key exception; another call for the same name replaces
        // tmpGameObject.
        if (Texist == false)
        {
            FindGameObjectList.Add(ObjName, backgroundAlpha);
            tmpGameObject = null;
        }
        else
        {
            tmpGameObject = backgroundAlpha;
        }
    }
    #endregion



    //CalcClass//
    public class TextWindowGrp
    {
        
        public UILabel Text;
    }

    public class GameObjIndex
    {
        string Group;
        List<GameObject> ObjectList = new List<GameObject>();

        public void AddObject(GameObject lpObj)
        {
            ObjectList.Add(lpObj);
        }
    }

    /// <summary>
    /// Expression level: an optional leading sign, then koucal_i terms joined by + and - from left
    /// to right, so "10-3-2" gives 5. gettalken_i must already have been called once so that talken
    /// holds the first token. The loop ends at any other token, including ')' and the '@' left at
    /// the end.
    /// </summary>
    public int Calc_i()
    {
        int x;
        if (talken == '+')
        {
            gettalken_i();
            x = koucal_i();
        }
        else if (talken == '-')
        {
            gettalken_i();
            x = -koucal_i();
        }
        else
        {
            x = koucal_i();
        }
        while (talken == '+' || talken == '-')
        {
            if (talken == '+')
            {
                gettalken_i();
                x += koucal_i();
            }
            else if (talken == '-')
            {
                gettalken_i();
                x -= koucal_i();
            }
        }
        return x;
    }
    /// <summary>
    /// Float version of Calc_i, with the same grammar and precondition, built on gettalken_f,
    /// koucal_f and fdata.
    /// </summary>
    public float Calc_f()
    {
        float x;
        if (talken == '+')
        {
            gettalken_f();
            x = koucal_f();
        }
        else if (talken == '-')
        {
            gettalken_f();
            x = -koucal_f();
        }
        else
        {
            x = koucal_f();
        }
        while (talken == '+' || talken == '-')
        {
            if (talken == '+')
            {
                gettalken_f();
                x += koucal_f();
            }
            else if (talken == '-')
            {
                gettalken_f();
                x -= koucal_f();
            }
        }
        return x;
    }

    /// <summary>
    /// Term level: factors joined by *, / and %, binding tighter than + and -. Integer / truncates
    /// toward zero and % takes the dividend's sign: 7/2 is 3, -50/2 is -25 and -7%3 is -1. A zero
    /// divisor throws DivideByZeroException.
    /// </summary>
    public int koucal_i()
    {
        int x = factor_i();
        while (talken == '*' || talken == '/' || talken == '%')
        {
            if (talken == '*')
            {
                gettalken_i();
                x *= factor_i();
            }
            else if (talken == '/')
            {
                gettalken_i();
                x /= factor_i();
            }
            else if (talken == '%')
            {
                gettalken_i();
                x %= factor_i();
            }
            else
            {
                break;
            }
        }
        return x;
    }
    /// <summary>
    /// Float division by zero yields infinity or NaN instead of throwing, and % is the floating
    /// remainder, e.g. 7.5%2 is 1.5.
    /// </summary>
    public float koucal_f()
    {
        float x = factor_f();
        while (talken == '*' || talken == '/' || talken == '%')
        {
            if (talken == '*')
            {
                gettalken_f();
                x *= factor_f();
            }
            else if (talken == '/')
            {
                gettalken_f();
                x /= factor_f();
            }
            else if (talken == '%')
            {
                gettalken_f();
                x %= factor_f();
            }
            else
            {
                break;
            }
        }
        return x;
    }
    /// <summary>
    /// Factor level: '(' starts a nested Calc_i, and one more token is then read to step past the
    /// closing parenthesis. '@' yields idata and reads ahead. Any other token gives 0 and is left
    /// for the caller's loop.
    /// </summary>
    public int factor_i()
    {
        int x = 0;
        if (talken == '(')
        {
            gettalken_i();
            x = Calc_i();
            gettalken_i();
        }
        else if (talken == '@')
        {
            x = idata;
            gettalken_i();
        }
        return x;
    }
    public float factor_f()
    {
        float x = 0;
        if (talken == '(')
        {
            gettalken_f();
            x = Calc_f();
            gettalken_f();
        }
        else if (talken == '@')
        {
            x = fdata;
            gettalken_f();
        }
        return x;
    }

    /// <summary>
    /// Same tokenizer as gettalken_i, but numbers parse as float into fdata, so "2.5" is a single
    /// number token.
    /// </summary>
    public void gettalken_f()
    {
        talken = '@';
        if (calcbuffer.Count <= stat)
        {
            return;
        }
        if (float.TryParse(calcbuffer[stat], out fdata))
        {
            stat++;
        }
        else if (calcbuffer[stat][0] == '-')       //値取得時に-1を探し、直前の文字が演算文字か(+ - * / %)なら-1と判断
        {
            if (stat == 0 || (!Char.IsLetterOrDigit(calcbuffer[stat - 1].Last()) && calcbuffer[stat - 1][0] != ')'))
            {
                stat++;
                float.TryParse(calcbuffer[stat++], out fdata);
                fdata *= -1;
            }
            else
            {
                talken = calcbuffer[stat++][0];
            }
        }
        else
        {
            talken = calcbuffer[stat++][0];
        }
    }

    /// <summary>
    /// Reads calcbuffer[stat] and advances stat. A token that parses as an int sets idata and
    /// leaves talken at '@'; any other token contributes only its first character as talken. At the
    /// end of the buffer talken is '@' and stat stays unchanged.
    /// </summary>
    public void gettalken_i()//トークナイザ
    {
        talken = '@';
        if (calcbuffer.Count <= stat)
        {
            return;
        }
        if (int.TryParse(calcbuffer[stat], out idata))
        {
            stat++;
        }
        else if (calcbuffer[stat][0] == '-')       //値取得時に-1を探し、直前の文字が演算文字か(+ - * / %)なら-1と判断
        {
            // '-' counts as a sign when it is the first token, or when the token before it neither
            // ends in a letter or digit nor starts with ')'. In "(-50/2)" it follows '(' and two
            // tokens are consumed, making idata -50; in "10-3" it follows "10" and becomes the
            // operator.
            if (stat == 0 || (!Char.IsLetterOrDigit(calcbuffer[stat - 1].Last()) && calcbuffer[stat - 1][0] != ')'))
            {
                stat++;
                // If the token after the sign is not an integer, TryParse sets idata to 0 and the
                // value becomes 0.
                int.TryParse(calcbuffer[stat++], out idata);
                idata *= -1;
            }
            else
            {
                talken = calcbuffer[stat++][0];
            }
        }
        else
        {
            talken = calcbuffer[stat++][0];
        }
    }

    /// <summary>
    /// Token list that gettalken_i and gettalken_f read at index stat; judgment fills it one
    /// operand at a time, Calculator with the whole right-hand side.
    /// </summary>
    public List<string> calcbuffer;
    /// <summary>
    /// judgment's copy of the first-pass chunks, iterated while calcbuffer is refilled for each
    /// chunk.
    /// </summary>
    public List<string> calcbuffer2;

    /// <summary>
    /// "()"は優先演算課題と認識
    /// </summary>
    public bool judgment(string data)
    {
        string buffer;
        stat = idata = 0;
        calcbuffer.Clear();
        calcbuffer2.Clear();
        int oldAns = 0;
        string flag = "@";
        bool ANS = false;
        // Integer-only comparison. The first pass keeps runs of arithmetic characters, letters,
        // digits, '_' and '.' apart from runs of everything else, so a comparison operator becomes
        // its own chunk: "(100-1000)*(50/2)*Data_A2==(100-1000)*(50/2)*24" gives left operand,
        // "==" and right operand.
        reg = new Regex(@"(?<talken>[-+*/%A-Z()a-z_0-9.]+|[^-+*/%A-Z()a-z_0-9.]+)",
                                 RegexOptions.IgnoreCase | RegexOptions.Singleline);
        //--前処理--//
        for (Match m = reg.Match(data); m.Success; m = m.NextMatch())
        {
            calcbuffer.Add(m.Groups["talken"].Value);
        }

        // Second pass: each chunk is cut into two-character comparisons, single symbols and
        // name/number runs. A token starting with a letter is replaced by that H_Data variable's
        // current value, so the variable must already exist.
        reg = new Regex(@"(?<talken>!=|==|&&|>=|<=|>|<|[^A-Za-z_0-9]|[A-Za-z_0-9.]+)",
                                     RegexOptions.IgnoreCase | RegexOptions.Singleline);
        calcbuffer2 = new List<string>(calcbuffer);        
        calcbuffer.Clear();
        foreach (string str in calcbuffer2)
        {
            for (Match m = reg.Match(str); m.Success; m = m.NextMatch())
            {
                if (char.IsLetter(m.Groups["talken"].Value[0]))
                {
                    buffer = H_Data.FindHensuu(m.Groups["talken"].Value).Data.ToString();
                    calcbuffer.Add(buffer);
                }
                else
                {
                    calcbuffer.Add(m.Groups["talken"].Value);
                }
            }

            //--演算処理--//
            if (Regex.IsMatch(calcbuffer[0], @"[><=|&\!]+"))
            {
                flag = calcbuffer[0];
            }
            else if (flag != "@")
            {
                gettalken_i();//演算子の取得
                // Only these six operators produce a result, and ANS keeps its latest value, so
                // the method returns the last comparison's outcome and false when there is none.
                switch (flag)
                {
                    case "==":
                        ANS = (oldAns == Calc_i());
                        flag = "@";
                        break;
                    case ">":
                        ANS = (oldAns > Calc_i());
                        flag = "@";
                        break;
                    case "<":
                        ANS = (oldAns < Calc_i());
                        flag = "@";
                        break;
                    case ">=":
                        ANS = (oldAns >= Calc_i());
                        flag = "@";
                        break;
                    case "<=":
                        ANS = (oldAns <= Calc_i());
                        flag = "@";
                        break;
                    case "!=":
                        ANS = (oldAns != Calc_i());
                        flag = "@";
                        break;
                }
            }

            else
            {
                gettalken_i();
                oldAns = Calc_i();
            }

            // Parser state is reset after every chunk so that the next operand is read from index
            // 0.
            stat = idata = 0;
            calcbuffer.Clear();
        }
        return ANS;
    }
    /// <summary>
    /// メインリアルメイン
    /// </summary>
    public object Calculator(string data)
    {
        string Hensuu = null;
        char Methemetics = ' ';
        object Ans = 0;
        stat = idata = 0;
        calcbuffer.Clear();
        string type = "System.Int32";
        //--代入演算--//
        if (data.IndexOf("=") != -1)
        {
            Hensuu = data.Substring(0, data.IndexOf("="));     
            type = H_Data.FindHensuu(Hensuu).Data.GetType().FullName;  //指定した変数が持ってる型を取得する。

            data = data.Substring(data.IndexOf("=") + 1);
            Methemetics = '=';
        }
        // Yields single non-name characters and runs of letters, digits, '_' and '.', so "a+2.5"
        // gives "a", "+" and "2.5"; name tokens are replaced by their variables' current values.
        reg = new Regex(@"(?<talken>[^A-Za-z_0-9]|[A-Za-z_0-9.]+)",
                         RegexOptions.IgnoreCase | RegexOptions.Singleline);
        string buffer;
        for (Match m = reg.Match(data); m.Success; m = m.NextMatch())
        {
            if (char.IsLetter(m.Groups["talken"].Value[0]))
            {
                // Once a float variable (or a float target) is seen, the evaluation stays float.
                if (type != "System.Single")
                {
                    type=H_Data.FindHensuu(m.Groups["talken"].Value).Data.GetType().FullName;
                }
                buffer = H_Data.FindHensuu(m.Groups["talken"].Value).Data.ToString();

                calcbuffer.Add(buffer);
            }
            else
            {
                calcbuffer.Add(m.Groups["talken"].Value);
            }            
        }
        // A '.' in the expression text itself, such as the literal 0.5, forces float evaluation;
        // substituted variable values are not checked here.
        if (data.IndexOf(".") != -1)
        {
            type="System.Single";
        }

        // Only Int32 and Single are evaluated; any other type, such as a string or double
        // variable, leaves Ans as the boxed int 0.
        switch (type)
        {
            case "System.Int32":
                gettalken_i();
                Ans = Calc_i();
                break;
            case "System.Single":
                gettalken_f();
                Ans = Calc_f();
                break;
        }

        // The result is stored boxed as int or float, which can change the variable's type: an
        // Int32 target given "x=1.5" ends up holding the Single 1.5.
        if (Methemetics == '=')
        {
            H_Data.SetValue(Hensuu, Ans);
        }
        return Ans;
    }
    /// <summary>
    /// 計算処理のテスト用数式
    /// </summary>
    public void Calculatortest()
    {
        bool tmp;
        int Ans = 0;

        tmp = judgment("(100-1000)*(50/2)*Data_A2==(100-1000)*(50/2)*24");
        tmp = judgment("(100-1000)*(50/2)*Data_A2!=(100-1000)*(50/2)*24");

        Ans = (int)Calculator("(100-1000)*(50/2)*Data_A2");
        tmp = judgment("(100-1000)*(50/2)*Data_A2!=10000");
        tmp = judgment("(100-1000)*(50/2)*Data_A2!=-540000");

        Ans = (int)Calculator("(100/5)*(50/2)*Data_A2");
        tmp = judgment("(100/5)*(50/2)*Data_A2<10000");
        tmp = judgment("(100/5)*(50/2)*Data_A2>10000");
        tmp = judgment("(100/5)*(50/2)*Data_A2==500*24");

        Ans = (int)Calculator("(Data_A-10)*(-50/2)-(-10+51)");
        tmp = judgment("(Data_A-10)*(-50/2)-(-10+51)<100");
        tmp = judgment("(Data_A-10)*(-50/2)-(-10+51)>100");
        tmp = judgment("(Data_A-10)*(-50/2)-(-10+51)==289");

        Ans = (int)Calculator("(Data_A2-10)/(50*2)+Data_A2");
        tmp = judgment("(Data_A2-10)/(50*2)+Data_A2<50");
        tmp = judgment("(Data_A2-10)/(50*2)+Data_A2>50");
    }

    #region CMsArcFileDesc
    /// <summary>
    /// Reads one archive: an Int32 index length, a scrambled index of that many bytes, then the
    /// file data. LoadArcFileInfo leaves the stream open so ReadArcFile can seek in it, and
    /// CloseMsArcFileDesc closes it through the reader.
    /// </summary>
    public class CMsArcFileDesc
    {
        public class ArcFile
        {
            public string ResourceName;
            /// <summary>
            /// Offset of the entry's data counted from the end of the index, not from the start of
            /// the archive.
            /// </summary>
            public int FileAdr;
            public int FileSize;
        }



        /// <summary>
        /// Keyed by the decoded entry name; a repeated name in the index makes Add throw.
        /// </summary>
        public Dictionary<string, ArcFile> ArcFileInfo= new Dictionary<string, ArcFile>();
        public FileStream ArcFileStream;
        public BinaryReader bin;
        public int HeaderSize;
        public byte[] data_byte;
        public void CloseMsArcFileDesc()
        {
            if (bin != null)
            {
                bin.Close();
            }
        }

        public void LoadArcFileInfo(string ArcFileName)
        {
            ArcFileStream= new FileStream(ArcFileName, FileMode.Open, FileAccess.Read);
            bin = new BinaryReader(ArcFileStream);
            HeaderSize = bin.ReadInt32();
            byte[] tmpbyte=bin.ReadBytes(HeaderSize);
            byte[] FileName = new byte[HeaderSize];
            // Unscrambling swaps each byte pair and then inverts every bit. j is the even part of
            // HeaderSize, and an odd last byte is copied in place, raising j to cover it.
            // HeaderSize 7 swaps pairs (0,1), (2,3) and (4,5) and keeps byte 6; stored 0x00 0xFF
            // becomes 0xFF 0x00, then 0x00 0xFF.
            int j=HeaderSize/2*2;

            for (int i = 1; i < HeaderSize; i+=2)
            {
                FileName[i] = tmpbyte[i - 1];
                FileName[i - 1] = tmpbyte[i];
            }
            if (HeaderSize % 2 != 0)
            {
                FileName[j] = tmpbyte[j];
                j++;
            }
            for (int i = 0; i < j; i++)
            {
                FileName[i] = (byte)~FileName[i];
            }
            byte[] Name = new byte[30];
            int z=0,k=0;
            // Each entry is a name ended by the byte 0x2C, then an Int32 size and an Int32 offset
            // of 4 bytes each. The name is decoded as UTF-8 from the fixed 30-byte buffer with
            // trailing zeros trimmed; clearing the buffer keeps a longer earlier name from leaking
            // into a shorter one.
            while(z<j)
            {
                ArcFile tmp = new ArcFile();
                k = 0;
                while (FileName[z] != 0x2C)
                {
                    Name[k++] = FileName[z++];
                }
                z++;
                tmp.ResourceName = System.Text.Encoding.GetEncoding("utf-8").GetString(Name);
                tmp.ResourceName = tmp.ResourceName.TrimEnd('\0');
                tmp.FileSize = BitConverter.ToInt32(FileName, z);
                z += 4;
                tmp.FileAdr = BitConverter.ToInt32(FileName, z);
                z += 4;
                ArcFileInfo.Add(tmp.ResourceName, tmp);
                Array.Clear(Name, 0, Name.Length);
            }
            FileName = null;

        }

        public byte[] ReadArcFile(string Filename)
        {
            ArcFile Archive;
            // Returns null for a name missing from the index; otherwise the entry's bytes get the
            // same swap-and-invert as the index.
            if (ArcFileInfo.TryGetValue(Filename, out Archive) == false)
            {
                return null;
            }
            else
            {
                // The returned array also stays in data_byte until the next read replaces it with
                // a new array.
                data_byte = new byte[Archive.FileSize];
                byte[] buffer = new byte[Archive.FileSize];
                // Data begins after the 4-byte length field and the index: HeaderSize 100 and
                // FileAdr 2000 start the read at byte 2104.
                ArcFileStream.Seek(Archive.FileAdr + HeaderSize + 4, SeekOrigin.Begin);
                ArcFileStream.Read(buffer, 0, Archive.FileSize);
                // The pair loop covers only complete pairs, so an odd final byte is copied first;
                // inversion then covers every byte.
                if (Archive.FileSize % 2 == 1)
                {
                    data_byte[Archive.FileSize - 1] = buffer[Archive.FileSize - 1];
                }

                for (int i = 1; i < Archive.FileSize; i += 2)
                {
                    data_byte[i] = buffer[i - 1];
                    data_byte[i - 1] = buffer[i];
                }
                buffer = null;
                for (int i = 0; i < Archive.FileSize; i++)
                {
                    data_byte[i] = (byte)~data_byte[i];
                }
                return data_byte;
            }
        }
    }
    #endregion

    #endregion
}
