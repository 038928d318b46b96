/*
 * Loads an atlas prefab from Resources and builds UISprites from it, keeping every created sprite
 * in a list for later lookup. LoadAtlus must run before CreateUISprite, because each sprite is
 * built from the Atlus field it sets.
 */
using UnityEngine;
using System.Collections.Generic;

public class fx_Atlus : MonoBehaviour {
	GameObject aobj;
	UIAtlas Atlus;
	private List<UISprite> UISpriteList = new List<UISprite>();

	// Use this for initialization
	void Awake () {
	}

	void Start(){
	
	}



	public void  LoadAtlus(string AtlusName){
		aobj = Instantiate(Resources.Load(AtlusName)) as GameObject;
		Atlus = aobj.GetComponent("UIAtlas") as UIAtlas;
	}


	public void CreateUISprite(string Name, string AtlusSprite, string group , int depth, float localx = 0 , float localy = 0){
		//スプライト
		GameObject d = new GameObject(Name);
		// The parent is found by name, so a GameObject called group must exist.
		d.transform.parent = GameObject.Find(group).transform;

		d.AddComponent("UISprite");
		UISprite dTxr;
		dTxr = d.GetComponent("UISprite") as UISprite;
		dTxr.atlas = Atlus; 
		dTxr.spriteName = AtlusSprite;
		//ウインドウグラフィックサイズを画像rectから取得
		float Height = Atlus.GetSprite(AtlusSprite).outer.height;
		float Width  = Atlus.GetSprite(AtlusSprite).outer.width;
		d.transform.localScale = new Vector3(Width , Height, 0);
		//左上を原点にする
		dTxr.pivot = UIWidget.Pivot.TopLeft;
		//localPosition
		d.transform.position = new Vector3(0,0,0);
		//スプライト座標
		d.transform.localPosition = new Vector3(localx,localy,0);
		dTxr.depth = depth;

		UISpriteList.Add (dTxr);
	}


	bool findObj(string uispr){

		return true;
	}

	public UISprite FindSprite(List<UISprite> spriteList, string name )
 	{
     	// The search runs over this component's own list by exact name, giving null when nothing
     	// matches.
     	return UISpriteList.Find( (UISprite sprite)=>
     	{
	          return sprite.name == name;
     	}); 
	}

 	public void SpriteVisible(string Name, bool flg)
 	{
		// Takes the first sprite whose name contains Name, so "Btn" matches "BtnA" before "BtnB"
		// if BtnA was added first; at least one sprite must match.
		UISprite tmp = UISpriteList.Find( (UISprite x)=>
     	{
          return x.name.Contains(Name);
     	});


		tmp.enabled = flg;
 	}



	// Update is called once per frame
	void Update () {
	}
}
