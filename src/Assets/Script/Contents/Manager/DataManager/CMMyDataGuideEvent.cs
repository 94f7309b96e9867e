/*
 * Keeps the guide events the player has reached as "eventId" or "eventId:label" keys, each at most
 * once. The list is stored in NcPlayerPrefs as numbered keys ending with an empty one.
 */
using System.Collections.Generic;
using UnityEngine;

// the guide events the player has reached, each told once (the first time it happens)
public class CMMyDataGuideEvent
{
	protected List<string> m_EventList = new List<string>();

	public CMMyDataGuideEvent()
	{
	}

	public bool IsDoneEvent(string eventId)
	{
		return m_EventList.Contains(eventId);
	}

	public void OnNewAndFirstEvent(string eventId)
	{
		OnNewAndFirstEventWithLabel(eventId, null);
	}

	public void OnNewAndFirstEventWithLabel(string eventId, string label)
	{
		string key = label == null ? eventId : eventId + ":" + label;
		// A key already present is ignored, so each event is added and logged only once.
		if (m_EventList.Contains(key)) return;
		m_EventList.Add(key);
		Debug.Log("guide event: " + key);
	}

	public void OnLoadProfile()
	{
		m_EventList.Clear();
		for (int i = 0; ; i++)
		{
			string key = NcPlayerPrefs.GetString("m_MyPlayerGuideEvent_" + i, string.Empty);
			if (key.Length == 0) break;
			m_EventList.Add(key);
		}
	}

	public void OnSaveProfile()
	{
		for (int i = 0; i < m_EventList.Count; i++) NcPlayerPrefs.SetString("m_MyPlayerGuideEvent_" + i, m_EventList[i]);
		// The empty entry after the last one marks the end for OnLoadProfile, so entries left at
		// higher numbers by a longer list are not read.
		NcPlayerPrefs.SetString("m_MyPlayerGuideEvent_" + m_EventList.Count, string.Empty);
	}
}
