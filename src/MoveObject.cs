using UnityEngine;

public class MoveObject : MonoBehaviour {
	Vector3 DrugLocate;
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


	void OnDrag(Vector2 delta)  {

		// Moves first, then pulls the object back if it went past an edge.
		DrugLocate.Set(delta.x, delta.y, 0);
		this.transform.localPosition += DrugLocate;

		// Example: with Screen.width = 800, x is kept between 10 and 800 - (136 + 10) = 654.
		if (this.transform.localPosition.x <= Objectleft){
				DrugLocate.Set(Objectleft,this.transform.localPosition.y,0);
				this.transform.localPosition = DrugLocate;
		}else if(this.transform.localPosition.x + ObjectWidth + Objectleft >= Screen.width){
			DrugLocate.Set(Screen.width - (ObjectWidth+Objectleft),this.transform.localPosition.y,0);
				this.transform.localPosition = DrugLocate;
		}


		// The y position is the object's centre, so half the height (16) must stay on screen at
		// each edge.
		if (this.transform.localPosition.y - ObjectHeight/2 <= 0){
				DrugLocate.Set(this.transform.localPosition.x,ObjectHeight/2,0);
				this.transform.localPosition = DrugLocate;
		}else if(this.transform.localPosition.y + ObjectHeight/2 >= Screen.height){
			DrugLocate.Set(this.transform.localPosition.x,Screen.height - ObjectHeight/2,0);
				this.transform.localPosition = DrugLocate;
		}


	}
}
