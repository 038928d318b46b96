// Stand-in for iTween, the tween package of the Unity project: ValueTo sends each value from
// "from" to "to" over "time" seconds to the "onupdate" method, looping as "looptype" says.
// Linear easing only; only the members that the game's scripts call.
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { linear }

	public enum LoopType { none, loop, pingPong }

	Hashtable args;
	float elapsed;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable hash = new Hashtable();
		for (int i = 0; i < args.Length - 1; i += 2)
		{
			hash[args[i]] = args[i + 1];
		}
		return hash;
	}

	public static void ValueTo(GameObject target, Hashtable args)
	{
		target.AddComponent<iTween>().args = args;
	}

	void Update()
	{
		float from = (float)args["from"], to = (float)args["to"], time = (float)args["time"];
		LoopType loop = args.ContainsKey("looptype") ? (LoopType)args["looptype"] : LoopType.none;
		elapsed += Time.deltaTime;
		float t = time > 0f ? elapsed / time : 1f;
		if (t >= 1f && loop == LoopType.none)
		{
			t = 1f;
			enabled = false;
		}
		else if (loop == LoopType.loop)
		{
			t %= 1f;
		}
		else if (loop == LoopType.pingPong)
		{
			t %= 2f;
			t = t > 1f ? 2f - t : t;
		}
		gameObject.SendMessage((string)args["onupdate"], from + (to - from) * t);
	}
}
