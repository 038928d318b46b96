using UnityEngine;

public class collider : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	

	/// <summary>
	/// NGUI sends OnClick when this object's collider is clicked.
	/// </summary>
	void OnClick(){
		Debug.Log("Piece was clicked.");
	}




	// Update is called once per frame
	void Update () {
	
	}
}
