/*
 * Keeps log and error strings in two lists on a single self-registered instance, and shows every
 * message in a UI text and the Unity console.
 */
using UnityEngine;
using System.Collections.Generic;

public class CMLogManager : MonoBehaviour {

    public static CMLogManager inst;

	public List<string> m_LogMessages = new List<string>();
	public List<string> m_ErrMessages = new List<string>();

	private CMLogManager()
	{
        inst = this;
	}

	public static void Error(string msg)
	{
		// Messages are stored only once an instance exists; the UI text and console output happen
		// anyway.
		if(inst)
			inst.m_ErrMessages.Add(msg);
        CMUiGameManager.inst.m_LogGUIText1.text = msg;
		Debug.LogWarning(msg);
	}

	public static void Log(string msg)
	{
		if(inst)
			inst.m_LogMessages.Add(msg);
        CMUiGameManager.inst.m_LogGUIText1.text = msg;
		Debug.LogWarning(msg);
	}
}
