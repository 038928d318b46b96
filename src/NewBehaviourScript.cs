using UnityEngine;
 
public class NewBehaviourScript : MonoBehaviour {
 
  // Use this for initialization
  void Start () {
		// Uses the first object in the scene named "Sprite".
		GameObject uisp = GameObject.Find("Sprite");
		// 変更するスプライト
		UISprite sp = uisp.GetComponent<UISprite>();
		// コライダーの原点を自分の原点と合わせて作成
		sp.pivot = UIWidget.Pivot.Center;
		// The name must exist in the sprite's atlas.
		sp.spriteName = "hogehoge";
  }
 
  // Update is called once per frame
  void Update () {
 
  }
}
