/*
 * Fades a UITexture by tweening a float from ValueFrom to ValueTo and writing each value into the
 * texture's alpha. Start must fetch the texture before the tween first calls UpdateHandler.
 */
using UnityEngine;

public class Ms_Parent : MonoBehaviour {

	public GameObject GameObj;

	public  iTween _lpiTween;
	public iTween.EaseType EraseType;
	public iTween.LoopType LoopType;
	public float ValueFrom;
	public float ValueTo;
	public float time;

	public UITexture lpUITxr;

	void Start () {

		lpUITxr = GameObj.GetComponent("UITexture") as UITexture;

		// iTween calls UpdateHandler by name with each tweened value, using the chosen ease and
		// loop types.
		iTween.ValueTo(this.gameObject, iTween.Hash(
		 										 	"from", ValueFrom,
		                                        	"to", ValueTo,
		                                        	"time", time ,
		                                        	"onupdate", "UpdateHandler",
		                                       	 	"easetype", EraseType,
		                                        	"looptype", LoopType
		                                       		));

	}

	void UpdateHandler(float value) {
	   Color color = lpUITxr.color;
	   // Only alpha changes; RGB is kept.
	   color.a = value;
	   lpUITxr.color = color;
	}

}
