/*
 * Builds and drives the match HUD's control buttons. AddButton creates a bare child GameObject
 * with a CMUiCooltimeButton holding the control's MP cost and wings, and SetEnable shows or hides
 * every button together. The enable flag is kept, so a button added later starts in the current
 * state.
 */
using System.Collections.Generic;
using UnityEngine;

// a control button of the match HUD, usable again when its MP is there
public class CMUiCooltimeButton : MonoBehaviour
{
	public enum CONTROL_TYPE { LEFT_MOVE, RIGHT_BOOSTER, RIGHT_BREAK, CHAR_SKILL, WINGS_ATTACK }

	public CONTROL_TYPE m_ControlType;
	public float m_fUseMp;
	public gEnum.WINGS_TYPE m_WingsType;
	public gEnum.CHAR_CODE m_WingsCode;
}

// the control buttons of the match HUD
public class CMUiCooltimeManager : MonoBehaviour
{
	public static CMUiCooltimeManager inst = null;

	protected List<CMUiCooltimeButton> m_Buttons = new List<CMUiCooltimeButton>();
	protected bool m_bEnable = false;

	void Awake()
	{
		inst = this;
	}

	public void AddButton(CMUiCooltimeButton.CONTROL_TYPE controlType, float fUseMp, gEnum.WINGS_TYPE wingsType, gEnum.CHAR_CODE wingsCode)
	{
		GameObject buttonObj = new GameObject(controlType.ToString());
		buttonObj.transform.parent = transform;
		CMUiCooltimeButton button = buttonObj.AddComponent<CMUiCooltimeButton>();
		button.m_ControlType = controlType;
		button.m_fUseMp = fUseMp;
		button.m_WingsType = wingsType;
		button.m_WingsCode = wingsCode;
		// a button added while the manager is disabled stays hidden until SetEnable(true)
		buttonObj.SetActive(m_bEnable);
		m_Buttons.Add(button);
	}

	public void SetEnable(bool bEnable)
	{
		m_bEnable = bEnable;
		foreach (CMUiCooltimeButton button in m_Buttons) button.gameObject.SetActive(bEnable);
	}

	public void ShowAnimation()
	{
		// inactive children are included, so tweeners under hidden buttons play too
		foreach (UITweener tweener in GetComponentsInChildren<UITweener>(true)) tweener.PlayForward();
	}
}
