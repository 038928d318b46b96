/*
 * Drags its own object by the raw delta, then clamps the result to the screen. Start sets the
 * fixed margin and size that OnDrag uses as bounds.
 */
using UnityEngine;

public class MoveObject : MonoBehaviour {
	Vector3 DragLocate;
	float Objectleft;
	float Objecttop;
	float ObjectWidth;
	float ObjectHeight;

	// Use this for initialization
	void Start () {
		Objectleft = 10;
		Objecttop  = 0;

		ObjectWidth = 136;
		ObjectHeight = 32;
	}




	// Update is called once per frame
	void Update () {

	}


	/// <summary>
	/// The delta is applied first and corrected afterwards, so a clamped move also resets z to 0.
	/// </summary>
	void OnDrag(Vector2 delta)  {

		DragLocate.Set(delta.x, delta.y, 0);
		this.transform.localPosition += DragLocate;

		// Example: with Screen.width = 800, x is kept between 10 and 800 - (136 + 10) = 654.
		if (this.transform.localPosition.x <= Objectleft){
				DragLocate.Set(Objectleft,this.transform.localPosition.y,0);
				this.transform.localPosition = DragLocate;
		}else if(this.transform.localPosition.x + ObjectWidth + Objectleft >= Screen.width){
			DragLocate.Set(Screen.width - (ObjectWidth+Objectleft),this.transform.localPosition.y,0);
				this.transform.localPosition = DragLocate;
		}


		// Y is kept between ObjectHeight/2 and Screen.height minus that; with height 32 and
		// Screen.height 600, y stays within 16 to 584.
		if (this.transform.localPosition.y - ObjectHeight/2 <= 0){
				DragLocate.Set(this.transform.localPosition.x,ObjectHeight/2,0);
				this.transform.localPosition = DragLocate;
		}else if(this.transform.localPosition.y + ObjectHeight/2 >= Screen.height){
			DragLocate.Set(this.transform.localPosition.x,Screen.height - ObjectHeight/2,0);
				this.transform.localPosition = DragLocate;
		}


	}
}
