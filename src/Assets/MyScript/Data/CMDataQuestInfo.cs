/*
 * Describes one quest as edited in the inspector: mode, target score, reward item and loadout
 * codes. It also turns the target and reward into short display labels. SetQuestMode keeps the
 * mode and its index in step, and each label method picks its format from the item code or the
 * mode.
 */
using UnityEngine;

// 퀘스트 레벨 정보
//
[System.Serializable]
public class CMDataQuestInfo
{
    public string m_nQuestName = null;                              // 이름.

    public int m_nQuestNum = 0;                                     // 번호.
	public int	 m_nQuestGridSortIndex = 0;							// 퀘스트 순차 증가 번호.

    public gEnum.QUEST_MODE     m_QuestMode;                                // 퀘스트 모드
    public int                  m_nQuestModeIndex = 0;                      // 퀘스트 모드 인덱스		
	public int                  m_nQuestBackgroundIndex = 0;				// 퀘스트 배경 화면 인덱스
    public string               m_QuestIconName = null;                     // 파일명

    public bool m_bEnable = true;                                   // 게임 가능 여부.

	public int m_nQuestTargetScore = 100;							// 퀘스트 목표 점수.

    public gEnum.MAPITEM_CODE m_QuestItemCode = gEnum.MAPITEM_CODE.MONEY;
    public int m_QuestItemCount = 100;
    public gEnum.CHAR_CODE m_QuestPlayerChar;
    public gEnum.WAND_CODE m_QuestWandCode = gEnum.WAND_CODE.AIR_STICK;
    public gEnum.CHAR_CODE m_QuestBuffWingsCode;
    public gEnum.CHAR_CODE[] m_QuestAttackWingsCode = new gEnum.CHAR_CODE[3];

    // 퀘스트 모드 변경.
    public void SetQuestMode( gEnum.QUEST_MODE questMode)
    {
        m_QuestMode = questMode;
        // The index is the enum value minus one, so a mode whose value is 1 gets index 0.
        m_nQuestModeIndex = (int)questMode - 1;
    }

    //--------------------------------------------------------------//
    // 퀘스트 상세 정보 검출
    //--------------------------------------------------------------//
    //Item Count
    public string GetLabelQuestItemCount()
    {
        switch (m_QuestItemCode)
        {
        case gEnum.MAPITEM_CODE.MONEY:
            // The n0 format adds group separators and no decimals, so 1234 shows as $1,234 under a
            // culture that groups with commas.
            return "$" + m_QuestItemCount.ToString("n0");
        case gEnum.MAPITEM_CODE.DIA:
            // Adds one asterisk per unit, so a count of 3 gives "***" and a count of zero or less
            // gives an empty string.
            string items = string.Empty;
            for (int i = 0; i < m_QuestItemCount; i++)
            {
                items += "*";
            }
            return items;        
        default:
            Debug.LogError("아이켐 코드 오류 " + m_QuestItemCode);
            break;
        }

        return string.Empty;
    }

    public string GetLabelQuestTargetScore()
    {
        // Each mode appends its own marker, so a STAR target of 100 gives "100!", and only STEER
        // adds group separators. Any mode not listed logs an error and falls through to an empty
        // string.
        switch (m_QuestMode)
        {
            case gEnum.QUEST_MODE.QUEST_STAR:
                return m_nQuestTargetScore + "!";
            case gEnum.QUEST_MODE.QUEST_STEER:
                return m_nQuestTargetScore.ToString("n0") + "$";
            case gEnum.QUEST_MODE.QUEST_CRASH:
                return m_nQuestTargetScore + "@";
            case gEnum.QUEST_MODE.QUEST_MONSTER:
                return m_nQuestTargetScore + "#";
            case gEnum.QUEST_MODE.QUEST_BOSS:
                return m_nQuestTargetScore + "#";
            default:
                Debug.LogError("코드 오류 " + m_QuestMode);
                break;
        }
        return string.Empty;
    }
}
