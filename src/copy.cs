using UnityEngine;

public class copy : MonoBehaviour {
	public GameObject prefab;
	public string moji;
	// Use this for initialization
	void Start () {
		moji = "テスト";
	}
	
	// Update is called once per frame
	void Update () {
		// One instance is made for each frame the left button goes down, always at (1, 0, 0).
		if(Input.GetMouseButtonDown(0)){
			Instantiate(prefab, Vector3.right,Quaternion.identity);
		}
	}
}
