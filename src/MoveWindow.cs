/*
 * Drags a text window, clamping it to the screen using the size of the TextWindowGrf entry.
 * TxtWindowP carries the drag delta. An axis that would pass a bound is first written straight to
 * the bound, and its delta is then zeroed so the final addition leaves it there.
 */
using UnityEngine;

public class MoveWindow : MonoBehaviour {

	Vector3 TxtWindowP;
	Vector3 tmpTxtWindowP;
	MSScript _MSScript;
	GameObject SrcObj;

	// Use this for initialization
	void Start () {
		GameObject UI_Root_2D = GameObject.Find("UI Root (2D)");

		_MSScript = UI_Root_2D.GetComponent<MSScript>();
		SrcObj = _MSScript.FindGameObjectList["TextWindow"];

		// OnDrag moves the object found under this component's name.
		SrcObj = GameObject.Find(this.name);
		
	}

	
	void OnDrag(Vector2 delta)  {

		TxtWindowP.Set(delta.x, delta.y, 0);

		if (SrcObj.transform.localPosition.x + delta.x <= 0){
				tmpTxtWindowP.x = 0;
				tmpTxtWindowP.z = SrcObj.transform.localPosition.z;
				tmpTxtWindowP.y = SrcObj.transform.localPosition.y;
				SrcObj.transform.localPosition = tmpTxtWindowP;

				TxtWindowP.x = 0;

		}else if(SrcObj.transform.localPosition.x + delta.x + _MSScript.FindGameObjectList["TextWindowGrf"].transform.localScale.x >= Screen.width){
				tmpTxtWindowP.x = Screen.width - _MSScript.FindGameObjectList["TextWindowGrf"].transform.localScale.x;
				tmpTxtWindowP.z = SrcObj.transform.localPosition.z;
				tmpTxtWindowP.y = SrcObj.transform.localPosition.y;
				SrcObj.transform.localPosition = tmpTxtWindowP;

				TxtWindowP.x = 0;
		}


		// The lower bound is the graphic's localScale.y, so y is kept at least one graphic height
		// above zero, and at most Screen.height.
		if (SrcObj.transform.localPosition.y + delta.y <= _MSScript.FindGameObjectList["TextWindowGrf"].transform.localScale.y){
				tmpTxtWindowP.y = _MSScript.FindGameObjectList["TextWindowGrf"].transform.localScale.y;
				tmpTxtWindowP.z = SrcObj.transform.localPosition.z;
				tmpTxtWindowP.x = SrcObj.transform.localPosition.x;
				SrcObj.transform.localPosition = tmpTxtWindowP;
				TxtWindowP.y = 0;
		}

		else if(SrcObj.transform.localPosition.y + delta.y >= Screen.height){
				tmpTxtWindowP.y = Screen.height;
				tmpTxtWindowP.z = SrcObj.transform.localPosition.z;
				tmpTxtWindowP.x = SrcObj.transform.localPosition.x;
				SrcObj.transform.localPosition = tmpTxtWindowP;
				TxtWindowP.y = 0;
		}

	    // Only unclamped axes still carry a delta here.
	    SrcObj.transform.localPosition += TxtWindowP;
	}


}
