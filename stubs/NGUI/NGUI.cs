// Stand-in for NGUI (the UI kit of the Unity project): plain components that hold what the game
// sets and reads back (text, spriteName, value, isEnabled, color, alpha). Nothing is drawn.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public class AnchorPoint { public int absolute; }
	public Color color = Color.white;
	public float alpha = 1;
	public int width = 100, height = 100;
	public AnchorPoint leftAnchor = new AnchorPoint(), rightAnchor = new AnchorPoint(), topAnchor = new AnchorPoint(), bottomAnchor = new AnchorPoint();
	public void MakePixelPerfect() { }
}

public class UILabel : UIWidget
{
	public string text = "";
	public int fontSize = 16;
	public NGUIText.Alignment alignment;
}

public class UISprite : UIWidget
{
	public string spriteName = "";
	public float fillAmount = 1;
}

public class UIButton : MonoBehaviour
{
	public bool isEnabled = true;
}

public class UISlider : MonoBehaviour
{
	public float value;
	public UISprite backgroundWidget;
	public UIWidget foregroundWidget;
}

public class UIGrid : MonoBehaviour
{
	public float cellWidth = 200, cellHeight = 200;
	/// <summary>Lays the children out one under another, in name order as NGUI sorts them.</summary>
	public void Reposition()
	{
		// Real NGUI arranges children by the grid's arrangement and uses cellWidth too; this stub
		// always stacks them in one column, cellHeight apart.
		int i = 0;
		foreach (Transform t in NgObject.GetChildsSortList(transform, false, false).Values)
			t.localPosition = new Vector3(0, -cellHeight * i++, 0);
	}
}

public class UIPanel : MonoBehaviour
{
	public Vector4 baseClipRegion;
	public float alpha = 1;
}

public class UICamera : MonoBehaviour
{
	public static Camera currentCamera;
}

public class SpringPanel : MonoBehaviour
{
	public Vector3 target;
	public float strength;
	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPanel sp = go.GetComponent<SpringPanel>() ?? go.AddComponent<SpringPanel>();
		sp.target = pos; sp.strength = strength;
		// Real NGUI springs the panel toward the position over several frames; this stub moves it
		// there at once.
		go.transform.localPosition = pos;
		return sp;
	}
}

public class UITweener : MonoBehaviour
{
	public int tweenGroup;
	public float duration = 1;
	public bool forward = true;
	public void ResetToBeginning() { }
	public void PlayForward() { forward = true; enabled = true; }
	public void PlayReverse() { forward = false; enabled = true; }
	public void Toggle() { forward = !forward; enabled = true; }
}

public class TweenAlpha : UITweener
{
	public float from = 1, to = 1;
	public static TweenAlpha Begin(GameObject go, float duration, float alpha)
	{
		TweenAlpha t = go.GetComponent<TweenAlpha>() ?? go.AddComponent<TweenAlpha>();
		// Real NGUI fades the alpha over the duration from its current value; this stub sets the
		// final alpha immediately.
		t.duration = duration; t.to = alpha; t.enabled = true;
		UIWidget w = go.GetComponent<UIWidget>();
		if (w != null) w.alpha = alpha;
		return t;
	}
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one, to = Vector3.one;
}

public class UIPlayTween : MonoBehaviour
{
	public int tweenGroup;
	public GameObject tweenTarget;
	public void Play(bool forward)
	{
		GameObject target = tweenTarget != null ? tweenTarget : gameObject;
		foreach (UITweener t in target.GetComponentsInChildren<UITweener>(true))
			if (t.tweenGroup == tweenGroup) { if (forward) t.PlayForward(); else t.PlayReverse(); }
	}
}

public class UISpriteAnimation : MonoBehaviour
{
	public string namePrefix = "";
	public bool isPlaying;
	public void Play() { isPlaying = true; }
}

public static class NGUIText
{
	public enum Alignment { Automatic, Left, Center, Right, Justified }
}

public static class RealTime
{
	public static float deltaTime { get { return Time.unscaledDeltaTime; } }
	public static float time { get { return Time.realtimeSinceStartup; } }
}
