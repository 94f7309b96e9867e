/*
 * Loading screen that shows a random tip line and hides one random info object, then after a short
 * delay starts whichever scene CMApp.SceneLoadingTo names. Update keeps polling the timer each
 * frame and, once it fires, loads the game with the stored start group and stage, or the main
 * scene on the rank or quest room page.
 */
using UnityEngine;

public class CMUi3Loading : MonoBehaviour
{
	public CMLocalizationText	m_Tips;
	public GameObject[] m_info;
	public bool m_bClickToMain = false;

	protected NcRepeatTimer		m_StartTimer = new NcRepeatTimer();

	//----------------------------------------------------------------------
	void Start()
	{
		// Random.Range with int bounds excludes the upper bound, so the chosen line is always
		// between 0 and count minus 1.
		if (m_Tips != null) m_Tips.SetTextLine(Random.Range(0, m_Tips.GetTextLineCount()));
		if (m_info != null) 
		{
			int rand_info = Random.Range(0, m_info.Length);
			// Exactly one randomly picked entry is switched off; null slots in the array are
			// skipped without error.
			if (m_info[rand_info] != null) m_info[rand_info].SetActive(false);
		}

		// A 0.1 second delay gives the loading screen at least one visible frame before the heavy
		// load call starts.
		m_StartTimer.SetTimer(0.1f);
	}

	//----------------------------------------------------------------------
	void Update()
	{
		// Any SceneLoadingTo value not listed here leaves the screen waiting with no load started.
		switch( CMApp.SceneLoadingTo )
		{
		case CMApp.LOADING_TO.GAME:
			if( m_StartTimer.UpdateTimer() )
			{
				CMApp.inst.LoadGame( true, CMApp.inst.m_nStartMapGroupNum, CMApp.inst.m_nStartMapStageNum );
			}
			break;

		case CMApp.LOADING_TO.ROOM_RANK:
			if( m_StartTimer.UpdateTimer() )
			{
				CMApp.inst.LoadSceneMain( gEnum.UIMAIN_PAGE.ROOM_RANK );
			}
			break;

		case CMApp.LOADING_TO.ROOM_QUEST:
			if( m_StartTimer.UpdateTimer() )
			{
				CMApp.inst.LoadSceneMain( gEnum.UIMAIN_PAGE.ROOM_QUEST );
			}
			break;
		}
	}
}
