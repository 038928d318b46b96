using UnityEngine;

public class PopUP_Mode : MonoBehaviour {
	sc_PopupMenu _sc_PopupMenu;
	bool MenuOpen;
	GameObject PPMenu;
	UIPopupList uPPMode;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	}

	/// <summary>
	/// Awake runs before any Start, so the menu component is fetched before other scripts' Start
	/// methods.
	/// </summary>
	void Awake(){
		PPMenu = GameObject.Find("MENU/Sprite");
		_sc_PopupMenu = PPMenu.GetComponent<sc_PopupMenu>();
	}


	void OnSelectionChange(string val)
	{
	}
}
