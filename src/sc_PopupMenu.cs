/*
 * Relabels the MENU popup list on Awake and receives its selection changes. Awake runs before
 * Start, so the labels are set before the first frame.
 */
using UnityEngine;

public class sc_PopupMenu : MonoBehaviour {

	public GameObject PPMenu;
	UIPopupList uPPMenu;
	UIPopupList uPPMode;
	public bool hairflg;
	public bool glassflg;
	MSScript_Com _MSScript_Com;
	bool MenuSelect;
	GameObject test_spr;
	GameObject Obj;
	
	// Use this for initialization
	void Start () {
		MenuSelect = false;
	}

	void Awake(){
		Obj = GameObject.Find("UI Root (2D)");
		_MSScript_Com = Obj.GetComponent<MSScript_Com>();

		PPMenu = GameObject.Find("MENU");
		uPPMenu = PPMenu.GetComponent<UIPopupList>();
		// The item list must already hold at least three entries, because existing slots are
		// overwritten and none are added.
		uPPMenu.items[0] = "フルスクリーン表示";
		uPPMenu.items[1] = "タイトルに戻る";
		uPPMenu.items[2] = "閉じる";
	}

	void OnSelectionChange(string val)
	{
		switch(val){
		case "開く":
			break;
		}
	}


	// Update is called once per frame
	void Update () {


	
	}
}
