/*
 * Describes one stage as edited in the inspector, with its mode, target score and reward item, and
 * builds display labels from them. SetStageMode keeps the mode and its index in step.
 * GetLabelStageInfo puts a letter for the mode in front of the target-score label from
 * GetLabelStageTargetScore.
 */
using UnityEngine;

// 퀘스트 레벨 정보
//
[System.Serializable]
public class CMDataStageInfo
{
    public enum BACKGROUND_TYPE { NORMAL }                      // 배경 종류 (NORMAL 다음부터 스프라이트 인덱스)

    public string m_nStageName = null;						// 이름.

    public int m_nStageNum = 0;								// 번호.
	public int 	 m_nStageGridSortIndex = 0;					// 퀘스트 순차 증가 번호.

    public gEnum.STAGE_MODE     m_StageMode;                                // 퀘스트 모드
    public int                  m_nStageModeIndex = 0;                      // 퀘스트 모드 인덱스		
	public int                  m_nStageBackgroundIndex = 0;				// 퀘스트 배경 화면 인덱스
    public string               m_StageIconName = null;                     // 파일명

    public bool m_bEnable = true;                                   // 게임 가능 여부.

	public int m_nStageTargetScore = 100;							// 퀘스트 목표 점수.

    public gEnum.MAPITEM_CODE m_StageItemCode = gEnum.MAPITEM_CODE.MONEY;
    public int m_StageItemCount = 100;

    // 퀘스트 모드 변경.
    public void SetStageMode( gEnum.STAGE_MODE StageMode)
    {
        m_StageMode = StageMode;
        // The index is the enum value minus one, so a mode whose value is 1 gets index 0.
        m_nStageModeIndex = (int)StageMode - 1;
    }

    //--------------------------------------------------------------//
    // 퀘스트 상세 정보 검출
    //--------------------------------------------------------------//
    //Item Count
    public string GetLabelStageItemCount()
    {
        switch (m_StageItemCode)
        {
        case gEnum.MAPITEM_CODE.MONEY:
            // n0 adds group separators and drops decimals, so 2500 shows as $2,500 where commas
            // group digits.
            return "$" + m_StageItemCount.ToString("n0");
        case gEnum.MAPITEM_CODE.DIA:
            // Repeats an asterisk once per unit, so a count of 4 gives "****" and zero or less
            // gives an empty string.
            string items = string.Empty;
            for (int i = 0; i < m_StageItemCount; i++)
            {
                items += "*";
            }
            return items;        
        default:
            Debug.LogError("아이켐 코드 오류 " + m_StageItemCode);
            break;
        }

        return string.Empty;
    }

    public string GetLabelStageTargetScore()
    {
        // Each mode appends its own marker, and STEER alone uses group separators, so a target of
        // 1500 there gives "1,500$". Other modes log an error and return an empty string.
        switch (m_StageMode)
        {
            case gEnum.STAGE_MODE.STAGE_STAR:
                return m_nStageTargetScore + "!";
            case gEnum.STAGE_MODE.STAGE_STEER:
                return m_nStageTargetScore.ToString("n0") + "$";
            case gEnum.STAGE_MODE.STAGE_CRASH:
                return m_nStageTargetScore + "@";
            case gEnum.STAGE_MODE.STAGE_MONSTER:
                return m_nStageTargetScore + "#";
            case gEnum.STAGE_MODE.STAGE_BOSS:
                return m_nStageTargetScore + "#";
            default:
                Debug.LogError("코드 오류 " + m_StageMode);
                break;
        }
        return string.Empty;
    }

    public string GetLabelStageInfo()
    {
        // A STAR stage with target 100 gives "A:100!". Both switches list the same five modes, so
        // a mode missing here logs once and returns empty without calling the score label.
        switch (m_StageMode)
        {
            case gEnum.STAGE_MODE.STAGE_STAR:
                return "A:" + GetLabelStageTargetScore();
            case gEnum.STAGE_MODE.STAGE_STEER:
                return "B:" + GetLabelStageTargetScore();
            case gEnum.STAGE_MODE.STAGE_CRASH:
                return "C:" + GetLabelStageTargetScore();
            case gEnum.STAGE_MODE.STAGE_MONSTER:
                return "D:" + GetLabelStageTargetScore();
            case gEnum.STAGE_MODE.STAGE_BOSS:
                return "E:" + GetLabelStageTargetScore();
            default:
                Debug.LogError("코드 오류 " + m_StageMode);
                break;
        }
        return string.Empty;
    }
}
