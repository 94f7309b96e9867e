using UnityEngine;

// a stage of the stage title's row: its boss, whether it is killed, whether it is the one played
public class CMUiStageTitleNode : MonoBehaviour
{
	public UISprite m_boss;
	public GameObject m_killed;
	public GameObject m_select;

	/// <summary>
	/// The sprite name comes from group and stage; killed and select marks are cleared and only x
	/// is moved.
	/// </summary>
	public void Init(int nGroupNum, int nStageNum, float fPosX)
	{
		m_boss.spriteName = string.Format("stage_boss_{0}_{1}", nGroupNum, nStageNum);
		m_killed.SetActive(false);
		m_select.SetActive(false);
		Vector3 pos = transform.localPosition;
		pos.x = fPosX;
		transform.localPosition = pos;
	}
}

// the match's distance bar: the length of the map and where each player is on it
public class CMUiDistProgress : MonoBehaviour
{
	public float m_fMapDist = 1000.0f;
	public float m_fBarWidth = 400.0f;
	/// <summary>
	/// Indexed by slot index. Init and IsActiveCharPos skip null entries, but InitCharPos and
	/// SetCharPos need the slot set.
	/// </summary>
	public UISprite[] m_CharPos = new UISprite[4];

	public float GetMapDist() { return m_fMapDist; }

	public void InitDistProgress(bool bShow)
	{
		gameObject.SetActive(bShow);
		foreach (UISprite charPos in m_CharPos) if (charPos != null) charPos.gameObject.SetActive(false);
	}

	public bool IsActiveCharPos(int nSlotIndex)
	{
		return m_CharPos[nSlotIndex] != null && m_CharPos[nSlotIndex].gameObject.activeSelf;
	}

	public void InitCharPos(int nSlotIndex, gEnum.CHAR_CODE charCode, bool bMy)
	{
		m_CharPos[nSlotIndex].gameObject.SetActive(true);
		// The sprite suffix is the character code's offset from CharBlue, plus "_my" for the local
		// player.
		m_CharPos[nSlotIndex].spriteName = string.Format("game_char_{0}{1}", (int)charCode - CMGameConstant.CharacterCode.CharBlue, bMy ? "_my" : string.Empty);
	}

	// how far along the map the player is; a disconnected one is greyed
	public void SetCharPos(int nSlotIndex, bool bMy, float fMapPosX, CMMatchPlayerInfo.PLAYER_STATE playerState)
	{
		UISprite charPos = m_CharPos[nSlotIndex];
		Vector3 pos = charPos.transform.localPosition;
		// Clamped to the bar, e.g. width 400, map 1000 and 250 past the start line give x 100;
		// behind the start gives 0 and past the end gives 400.
		pos.x = m_fBarWidth * Mathf.Clamp01((fMapPosX - CMGameSystem.inst.GetStartLinePos()) / m_fMapDist);
		charPos.transform.localPosition = pos;
		charPos.color = playerState == CMMatchPlayerInfo.PLAYER_STATE.DISCONNECTED ? Color.gray : Color.white;
	}
}

// the warning that a boss comes
public class CMUiPlayBossWarning : MonoBehaviour
{
	public float m_fShowTime = 2.0f;

	public void PlayAnimation()
	{
		gameObject.SetActive(true);
		foreach (UITweener tweener in GetComponentsInChildren<UITweener>(true))
		{
			tweener.ResetToBeginning();
			tweener.PlayForward();
		}
		// Cancelled first so a replay gets the full show time again.
		CancelInvoke("Hide");
		Invoke("Hide", m_fShowTime);
	}

	void Hide()
	{
		gameObject.SetActive(false);
	}
}
