/*
 * Answers stage data questions for game code. It finds a group's stage list among its child
 * components, looks stages up by number and counts enabled stages in the start group. It also
 * walks enabled stages one at a time with a shared cursor and converts a score into stars using
 * per-mode thresholds. Group lists and mode records are cached on first use, and inst points at
 * the instance.
 */
using UnityEngine;
using System.Collections.Generic;

[SerializeField]
public class CMDataStageManager : MonoBehaviour
{
    public float m_fStageLevelRate = 130.0f;				//* 다음 스테이지 진행 비율 (1.3배) : 현재 스테이지에서 다음 스테이지로 넘어가기 위한 점수 비율
    public const int m_nMaxStarCount = 5;					//* 최대 별 개수

    protected CMDataStageList[]		m_StageDataLists;

    protected int					m_nTempDataIndex = 0;	// 스테이지 데이터 읽을 임시 인덱스

    public List<CMDataStageModeInfo> m_StageModeInfoList;
    protected Dictionary<gEnum.STAGE_MODE, CMDataStageModeInfo> m_StageModeInfoMap;

    //--------------------------------------------------------------//
    // 개체 생성
    //--------------------------------------------------------------//
    public static CMDataStageManager inst = null;
    /// <summary>
    /// Each constructed instance overwrites inst, so the last one created is the one reached
    /// through inst.
    /// </summary>
    private CMDataStageManager()
    {
        inst = this;
    }

    //--------------------------------------------------------------//
    // 스테이지 데이터에서 정보 추출
    //--------------------------------------------------------------//
    public CMDataStageInfo GetCurrentGameDataStageInfo()
    {
        return CMApp.playerData.m_MyPlayerStageInfos.GetCurrentPlayerStageInfo().GetGameDataStageInfo();
    }

    public CMMyDataStageNode GetCurrentPlayerStageInfo()
    {
        return CMApp.playerData.m_MyPlayerStageInfos.GetCurrentPlayerStageInfo();
    }

    //--------------------------------------------------------------//
    // 스테이지 총 개수
    //--------------------------------------------------------------//
    public int GetCurrentStageCount()
    {
        // The group counted is the start map group from CMApp.inst, and stages with m_bEnable
        // false are skipped.
        int StageSection = CMApp.inst.m_nStartMapGroupNum;
        int count = 0;
        CMDataStageList dataList = GetStageDataList(StageSection);

        //추가 목록 최대 열람 가능 스.
        for (int i = 0; i < dataList.GetDataList().Count; i++)
        {
            CMDataStageInfo info = dataList.GetDataList()[i];
            if (info.m_bEnable == true) count++;
        }

		return count;
    }

    //--------------------------------------------------------------//
    // 스타 개수 검출
    //--------------------------------------------------------------//
    public int GetCurrentStageStarCount(CMDataStageInfo StageDataInfo, int nCurrentStageScore, bool bPlayerDied)
    {
		// A death gives 0 stars before any threshold or ratio is looked at.
		if(bPlayerDied == true){		
			return 0;
		}

        float[] fStarRates = GetStageModeInfo(StageDataInfo.m_StageMode).m_fStarRates;

        float fRate = (float)(nCurrentStageScore) / (float)(StageDataInfo.m_nStageTargetScore);
        // Returns the index of the first threshold the ratio falls below. For example, rates 0.3,
        // 0.6, 1.0, 1.3, 1.6 with a score of 130 against a target of 100 give 1.3. That first
        // falls below 1.6 at index 4, so the result is 4 stars.
        for (int i = 0; i < fStarRates.Length; i++)
        {
            if (fRate < fStarRates[i]) return i;
        }

        // Also reached when the target is 0, because the ratio is then infinite, or NaN with a
        // zero score, and no comparison succeeds.
        return m_nMaxStarCount;
    }

    //--------------------------------------------------------------//
    // 초기화
    //--------------------------------------------------------------//
    void Awake()
    {
    }

    //--------------------------------------------------------------//
    // 스테이지 데이터에서 레벨 목록 정보 추출
    //--------------------------------------------------------------//
    public CMDataStageList GetStageDataList(int nGroupNum)
    {
        // Passing true includes inactive children. The array is cached on the first call, so lists
        // added later are not seen, and the first list with a matching group number wins.
        if (m_StageDataLists == null)
            m_StageDataLists = gameObject.GetComponentsInChildren<CMDataStageList>(true);

        foreach (CMDataStageList dataList in m_StageDataLists)
        {
            if (dataList.m_nGroupNum == nGroupNum)
                return dataList;
        }
        return null;
    }

    //--------------------------------------------------------------//
    // 스테이지 데이터에서 레벨 정보 추출
    //--------------------------------------------------------------//
    public CMDataStageInfo GetStageDataInfo(int nGroupNum, int nStageNum)
    {
        return GetStageDataList(nGroupNum).GetDataInfo(nStageNum);
    }

    public void SeqInit()
    {
        // Starting at -1 makes the first SeqNext read index 0. The field starts at 0, so calling
        // SeqNext without SeqInit skips index 0.
        m_nTempDataIndex = -1;
    }

    public CMDataStageInfo SeqNext(int nGroupNum)
    {
        CMDataStageList dataList = GetStageDataList(nGroupNum);

        // One cursor is shared by every group, so calls for different groups continue from the
        // same index. For a list of enabled, disabled, enabled, the calls return index 0, then
        // index 2, then null, and later calls keep returning null.
        m_nTempDataIndex++;
        while (m_nTempDataIndex < dataList.GetDataList().Count)
        {
            CMDataStageInfo info = dataList.GetDataList()[m_nTempDataIndex];
            if (info.m_bEnable == true) return info;

            m_nTempDataIndex++;
        }
        return null;
    }

    //--------------------------------------------------------------//
    // 레벨 별 목록 정보 추출
    //--------------------------------------------------------------//
    public List<CMDataStageModeInfo> GetStageModeList()
    {
        if (m_StageModeInfoList == null) m_StageModeInfoList = new List<CMDataStageModeInfo>();

        return m_StageModeInfoList;
    }


    //--------------------------------------------------------------//
    // 레벨 별 정보 추출
    //--------------------------------------------------------------//
    public CMDataStageModeInfo GetStageModeInfo(gEnum.STAGE_MODE StageMode)
    {
        // Built once from the mode list. A repeated mode makes Add throw, and a missing mode
        // returns null.
        if (m_StageModeInfoMap == null)
        {
            m_StageModeInfoMap = new Dictionary<gEnum.STAGE_MODE, CMDataStageModeInfo>();
            foreach (CMDataStageModeInfo info in m_StageModeInfoList)
            {
                m_StageModeInfoMap.Add(info.m_StageMode, info);
            }
        }
        if (m_StageModeInfoMap.ContainsKey(StageMode))
        {
            return m_StageModeInfoMap[StageMode];
        }

        return null;
    }

    //--------------------------------------------------------------//
    // 에디터에서 항목 추가
    //--------------------------------------------------------------//
    public void AddStageModeInfo()
    {
        if (m_StageModeInfoList == null) m_StageModeInfoList = new List<CMDataStageModeInfo>();

        CMDataStageModeInfo item = new CMDataStageModeInfo();
        m_StageModeInfoList.Add(item);
    }
}
