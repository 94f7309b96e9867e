using System.Collections.Generic;
using UnityEngine;

// the device's back key: it goes to the topmost popup shown, else to the scene's main screen
public class NcApplicationQuit : MonoBehaviour
{
	public static NcApplicationQuit inst = null;
	public static bool m_bQuitting = false;

	protected MonoBehaviour m_MainCom;
	protected List<CMUiPanelBehaviour> m_PopupComs = new List<CMUiPanelBehaviour>();

	void Awake()
	{
		inst = this;
	}

	public void SetEventMainCom(MonoBehaviour mainCom)
	{
		m_MainCom = mainCom;
		m_PopupComs.Clear();
	}

	// null: the topmost popup has closed
	public void SetEventPopupCom(CMUiPanelBehaviour popupCom)
	{
		if (popupCom == null)
		{
			if (0 < m_PopupComs.Count) m_PopupComs.RemoveAt(m_PopupComs.Count - 1);
			return;
		}
		// Removing first keeps one entry per popup and moves a popup shown again to the top.
		m_PopupComs.Remove(popupCom);
		m_PopupComs.Add(popupCom);
	}

	public void RemoveComponet(CMUiPanelBehaviour popupCom)
	{
		m_PopupComs.Remove(popupCom);
	}

	public void AppQuit()
	{
		m_bQuitting = true;
		Application.Quit();
	}

	void Update()
	{
		if (!Input.GetKeyDown(KeyCode.Escape)) return;
		// Destroyed or hidden popups are dropped first, so the key goes to the topmost one still
		// shown.
		m_PopupComs.RemoveAll(com => com == null || !com.gameObject.activeInHierarchy);
		MonoBehaviour target = 0 < m_PopupComs.Count ? m_PopupComs[m_PopupComs.Count - 1] : m_MainCom;
		// A target without OnAndroidBack ignores the key.
		if (target != null) target.SendMessage("OnAndroidBack", null, SendMessageOptions.DontRequireReceiver);
	}
}

// whether the network may be used: not while the application quits
public static class NcSafe
{
	public static bool IsSafe()
	{
		return !NcApplicationQuit.m_bQuitting;
	}
}
