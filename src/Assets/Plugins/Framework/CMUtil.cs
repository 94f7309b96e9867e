/*
 * Static helpers for NGUI widgets that tint every sprite under a GameObject to a grey level and
 * switch a button on (full brightness) or off (half brightness).
 */
using UnityEngine;

public class CMUtil
{
	public static void NguiSetTintColor(GameObject root, float fRate)
	{
		UISprite[] sprChildren = root.GetComponentsInChildren<UISprite>(true);
		foreach (UISprite spr in sprChildren) 
			spr.color = new Color(fRate, fRate, fRate);
	}

	public static void NguiSetEnableButton(UIButton button, bool bEnable)
	{
		button.isEnabled = bEnable;
		button.enabled = bEnable;

		if (bEnable)
		{
			NguiSetTintColor(button.gameObject, 1.0f);
		}
		else
		{
			NguiSetTintColor(button.gameObject, 0.5f);
		}
	}
}
