/*
 * Shows one help page out of m_GameHelp. Awake places the NPC and skill button according to the
 * screen's aspect ratio.
 */
using UnityEngine;

public class CMUiPanelPopupHelp : CMUiPanelBehaviour
{
	protected bool m_bQuitMessage;
	public GameObject[] m_GameHelp;
	public Transform m_Npc;
	public Transform m_SkillButton;


	// Use this for initialization
	void Awake ()
	{
		// The y value uses integer math and follows the aspect ratio. For example, a 1280x720
		// screen gives -640*720/1280 = -360.
		m_Npc.localPosition = new Vector3(-640.0f, -640*Screen.height/Screen.width, 0.0f);
		m_SkillButton.localPosition = new Vector3(640.0f, -640*Screen.height/Screen.width, 0.0f);
	}

	// Use this for initialization
	void Start ()
	{

	}

	// Update is called once per frame
	void Update ()
	{
	
	}

	public void ShowItemHelp(int index)
	{
		ShowPopupPage();

		// A null array or an index out of range leaves the pages as they were.
		if (m_GameHelp != null && 0 <= index && index < m_GameHelp.Length)
		{
			foreach (GameObject obj in m_GameHelp)
			{
				if (obj != null)
					obj.SetActive(false);
			}

			if (m_GameHelp[index] != null)
				m_GameHelp[index].SetActive(true);
		}
	}

	public void CloseWaitBox()
	{
		if(gameObject.activeSelf == true)
		{
			gameObject.SetActive(false);
			NcApplicationQuit.inst.SetEventPopupCom(null);
		}
		
		// The app quit happens even when the popup was already hidden.
		if(m_bQuitMessage == true)
		{
			NcApplicationQuit.inst.AppQuit();
		}
	}

	protected override void OnAndroidBack() 
	{ 
		CMGameSystem.inst.CloseHelp();
	}
}
