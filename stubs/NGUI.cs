// Stand-in for NGUI, the UI package of the Unity project: widgets (label, texture, sprite), the
// atlas, the alpha tween with its finish call, the popup list and the image button. Only the
// members that the game's scripts call; nothing is rendered.
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public enum Pivot { TopLeft, Center }

	public Pivot pivot;
	public int depth;
	public Color color = Color.white;
	Material mMaterial;

	public Material material
	{
		get { return mMaterial ?? (mMaterial = new Material()); }
	}
}

public class UILabel : UIWidget
{
	public string text = "";
}

public class UITexture : UIWidget
{
	public Texture2D mainTexture;
	public Shader shader;
}

public class UIAtlas : MonoBehaviour
{
	public class Sprite
	{
		public string name;
		public Rect outer;
		public Rect inner;
	}

	public List<Sprite> spriteList = new List<Sprite>();

	public Sprite GetSprite(string name)
	{
		return spriteList.Find(s => s.name == name);
	}
}

public class UISprite : UIWidget
{
	public UIAtlas atlas;
	public string spriteName;

	public UIAtlas.Sprite GetAtlasSprite()
	{
		return atlas.GetSprite(spriteName);
	}
}

public class UITweener : MonoBehaviour
{
	public GameObject eventReceiver;
	public string callWhenFinished;
	public float duration;
	protected float factor;

	protected virtual void OnUpdate(float factor)
	{
	}

	void Update()
	{
		factor = duration > 0f ? System.Math.Min(1f, factor + Time.deltaTime / duration) : 1f;
		OnUpdate(factor);
		if (factor >= 1f)
		{
			enabled = false;
			if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
			{
				eventReceiver.SendMessage(callWhenFinished, this);
			}
		}
	}
}

/// <summary>Moves the widget's alpha from where it is to the target over the duration.</summary>
public class TweenAlpha : UITweener
{
	public float from;
	public float to;

	public static TweenAlpha Begin(GameObject go, float duration, float alpha)
	{
		TweenAlpha tween = go.GetComponent<TweenAlpha>() ?? go.AddComponent<TweenAlpha>();
		tween.from = go.GetComponent<UIWidget>().color.a;
		tween.to = alpha;
		tween.duration = duration;
		tween.factor = 0f;
		tween.enabled = true;
		return tween;
	}

	protected override void OnUpdate(float factor)
	{
		UIWidget widget = GetComponent<UIWidget>();
		Color c = widget.color;
		c.a = from + (to - from) * factor;
		widget.color = c;
	}
}

public class UIPopupList : MonoBehaviour
{
	public List<string> items = new List<string>();
}

/// <summary>Shows its normal sprite when enabled and its disabled sprite otherwise on the target.</summary>
public class UIImageButton : MonoBehaviour
{
	public UISprite target;
	public string normalSprite;
	public string hoverSprite;
	public string pressedSprite;
	public string disabledSprite;
	public bool isEnabled
	{
		set { target.spriteName = value ? normalSprite : disabledSprite; }
	}
}
