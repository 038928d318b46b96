/*
 * Drags a Live2D view inside set bounds, moving its transform against the drag delta while
 * shifting its BoxCollider center the other way. Start fills the shared SrcObj, lpLive2D and
 * ColliderObj fields that OnDrag reads, so OnDrag needs Start to have run. Each axis is pinned at
 * its bound when the step would pass it; otherwise the full delta is applied.
 */
using UnityEngine;

public class MoveL2DWindow : MonoBehaviour {

	MSScript _MSScript;
	GameObject SrcObj;
	public BoxCollider ColliderObj;
	public Rect	Live2D_inWindowRect;
	Vector3 tmpColRect;
	Vector3 tmpL2DWindowP;
	public Live2DDraw lpLive2D;

	// Use this for initialization
	void Start () {
		GameObject UI_Root_2D = GameObject.Find("UI Root (2D)");

		_MSScript = UI_Root_2D.GetComponent<MSScript>();

		SrcObj = _MSScript.FindGameObjectList["Live2DView"];

		// SrcObj ends up as the object found by this component's own name, and that is the object
		// OnDrag moves.
		SrcObj = GameObject.Find(this.name);

		lpLive2D = SrcObj.GetComponent<Live2DDraw>();
		ColliderObj = SrcObj.GetComponent ("BoxCollider") as BoxCollider;
	}


	void OnMouseDrag() {
		Debug.Log("ONP");
	}


	void Update(){
	}


	void OnDrag(Vector2 delta)  {

		// Both temporaries start as copies of the current values, so an axis that is not clamped
		// keeps its value before the delta is applied.
		tmpL2DWindowP = SrcObj.transform.localPosition;
		tmpColRect = ColliderObj.center;

		// Rect.x is the upper limit and rect.width the lower limit for x. Example: rect.x = 0, x =
		// -5, delta.x = -10 gives -5 + 10 = 5 >= 0, so x is pinned to 0 and delta.x is zeroed.
		if (SrcObj.transform.localPosition.x - (delta.x) >= Live2D_inWindowRect.x){
				delta.x = 0;
				tmpL2DWindowP.x = Live2D_inWindowRect.x;
				tmpColRect.x = lpLive2D.L2dModelleft - Live2D_inWindowRect.x + (ColliderObj.size.x / 2)  - Screen.width / 2;
				tmpL2DWindowP.y = SrcObj.transform.localPosition.y;
				tmpL2DWindowP.z = SrcObj.transform.localPosition.z;

		}else if(SrcObj.transform.localPosition.x - (delta.x) <= Live2D_inWindowRect.width){
				delta.x = 0;
				tmpL2DWindowP.x = Live2D_inWindowRect.width;
				tmpColRect.x = lpLive2D.L2dModelleft - Live2D_inWindowRect.width + (ColliderObj.size.x / 2) - Screen.width / 2;
				tmpL2DWindowP.y = SrcObj.transform.localPosition.y;
				tmpL2DWindowP.z = SrcObj.transform.localPosition.z;

		}


		// For y, rect.y is the lower limit and rect.height the upper limit.
		if (SrcObj.transform.localPosition.y - (delta.y) <= Live2D_inWindowRect.y){
				delta.y = 0;
				tmpColRect.y = Screen.height - Live2D_inWindowRect.y - 360 - (ColliderObj.size.y / 2);
				tmpL2DWindowP.y = Live2D_inWindowRect.y;
				tmpL2DWindowP.z = SrcObj.transform.localPosition.z;

		}else if(SrcObj.transform.localPosition.y - (delta.y) >= Live2D_inWindowRect.height){
				delta.y = 0;
				tmpColRect.y = Screen.height - Live2D_inWindowRect.height - 360 - (ColliderObj.size.y / 2);
				tmpL2DWindowP.y = Live2D_inWindowRect.height;
				tmpL2DWindowP.z = SrcObj.transform.localPosition.z;

		}

		// The collider center moves by +delta while the transform moves by -delta, offsetting each
		// other on unclamped axes.
		tmpColRect.x += delta.x;
	  	tmpColRect.y += delta.y;

		tmpL2DWindowP.x -= delta.x;
		tmpL2DWindowP.y -= delta.y;

		ColliderObj.center = tmpColRect;
		SrcObj.transform.localPosition = tmpL2DWindowP;

	}
}
