using UnityEngine;
 
public class testscript : MonoBehaviour {
 		
  // Use this for initialization
  	void Start () {
		// wrapMode is set on the whole Animation component, so every clip plays back and forth.
		foreach(AnimationState state in animation){
		        Debug.Log(state.name);
		        animation.wrapMode = WrapMode.PingPong;  // 全てのアニメーションの往復再生
		    }
			
  }
 
  // Update is called once per frame
  void Update () {
  }
}
