/*
 * Answers quest data questions for game code. It finds a group's quest list among its child
 * components, looks up quests in it, counts enabled quests and converts a score into stars using
 * per-mode thresholds. Group lists and mode records are cached on first use. Current-quest queries
 * reach the player's records in CMApp.playerData, and inst points at the instance other code
 * calls.
 */
using UnityEngine;
using System.Collections.Generic;

[SerializeField]
public class CMDataQuestManager : MonoBehaviour
{
    public const int m_nMaxStarCount = 5;					//* 최대 별 개수

    protected CMDataQuestList[]		m_QuestDataLists;

    public List<CMDataQuestModeInfo> m_QuestModeInfoList;
    protected Dictionary<gEnum.QUEST_MODE, CMDataQuestModeInfo> m_QuestModeInfoMap;

    //--------------------------------------------------------------//
    // 개체 생성
    //--------------------------------------------------------------//
    public static CMDataQuestManager inst = null;
    /// <summary>
    /// Each constructed instance overwrites inst, so the last one created is the one reached
    /// through inst.
    /// </summary>
    private CMDataQuestManager()
    {
        inst = this;
    }

    //--------------------------------------------------------------//
    // 퀘스트 데이터에서 정보 추출
    //--------------------------------------------------------------//
    public CMDataQuestInfo GetCurrentGameDataQuestInfo()
    {
        return CMApp.playerData.m_MyPlayerQuestInfos.GetCurrentPlayerQuestInfo().GetGameDataQuestInfo();
    }

    public CMMyDataQuestNode GetCurrentPlayerQuestInfo()
    {
        return CMApp.playerData.m_MyPlayerQuestInfos.GetCurrentPlayerQuestInfo();
    }

    //--------------------------------------------------------------//
    // 퀘스트 총 개수
    //--------------------------------------------------------------//
    public int GetCurrentQuestCount()
    {
        // Only group 1 is counted, and quests whose m_bEnable is false are skipped.
        int section = 1;
        int count = 0;
        CMDataQuestList dataList = GetQuestDataList(section);

        //추가 목록 최대 열람 가능 퀘.
        for (int i = 0; i < dataList.GetDataList().Count; i++)
        {
            CMDataQuestInfo info = dataList.GetDataList()[i];
            if (info.m_bEnable == true) count++;
        }

		return count;
    }

    //--------------------------------------------------------------//
    // 스타 개수 검출
    //--------------------------------------------------------------//
    public int GetCurrentQuestStarCount(CMDataQuestInfo questDataInfo, int nCurrentQuestScore)
    {
        // The thresholds come from the mode record for the quest's mode, as fractions of the
        // target score.
        float[] fStarRates = GetQuestModeInfo(questDataInfo.m_QuestMode).m_fStarRates;

        float fRate = (float)(nCurrentQuestScore) / (float)(questDataInfo.m_nQuestTargetScore);
        // Returns the index of the first threshold the ratio falls below, so with ascending
        // thresholds it is the number reached. For example, rates 0.5, 0.7, 1.0, 1.2, 1.5 with a
        // score of 80 against a target of 100 give 0.8. That first falls below 1.0 at index 2, so
        // the result is 2 stars.
        for (int i = 0; i < fStarRates.Length; i++)
        {
            if (fRate < fStarRates[i]) return i;
        }

        // Reached when the ratio meets every threshold. A target of 0 gives an infinite ratio, or
        // NaN with a score of 0, and both end here.
        return m_nMaxStarCount;
    }

    //--------------------------------------------------------------//
    // 초기화
    //--------------------------------------------------------------//
    void Awake()
    {
    }

    //--------------------------------------------------------------//
    // 퀘스트 데이터에서 레벨 목록 정보 추출
    //--------------------------------------------------------------//
    public CMDataQuestList GetQuestDataList(int nGroupNum)
    {
        // Passing true includes inactive children, and the array is cached, so lists added later
        // are not seen.
        if (m_QuestDataLists == null)
            m_QuestDataLists = gameObject.GetComponentsInChildren<CMDataQuestList>(true);

        // The first list with a matching group number wins, and null comes back when none matches.
        foreach (CMDataQuestList dataList in m_QuestDataLists)
        {
            if (dataList.m_nGroupNum == nGroupNum)
                return dataList;
        }
        return null;
    }

    //--------------------------------------------------------------//
    // 퀘스트 데이터에서 레벨 정보 추출
    //--------------------------------------------------------------//
    public CMDataQuestInfo GetQuestDataInfo(int nGroupNum, int nQuestNum)
    {
        return GetQuestDataList(nGroupNum).GetDataInfo(nQuestNum);
    }

    public CMDataQuestInfo GetQuestInfo(int nGroupNum, int questNum)
    {
        // Unlike GetQuestDataInfo, this scans the list in order and returns the first matching
        // number without using the dictionary.
        CMDataQuestList dataList = GetQuestDataList(nGroupNum);
        for (int i = 0; i < dataList.GetDataList().Count; i++)
        {
            CMDataQuestInfo info = dataList.GetDataList()[i];
            if (info.m_nQuestNum == questNum)
                return info;
        }

        return null;
    }

    //--------------------------------------------------------------//
    // 레벨 별 목록 정보 추출
    //--------------------------------------------------------------//
    public List<CMDataQuestModeInfo> GetQuestModeList()
    {
        if (m_QuestModeInfoList == null) m_QuestModeInfoList = new List<CMDataQuestModeInfo>();

        return m_QuestModeInfoList;
    }


    //--------------------------------------------------------------//
    // 레벨 별 정보 추출
    //--------------------------------------------------------------//
    public CMDataQuestModeInfo GetQuestModeInfo(gEnum.QUEST_MODE questMode)
    {
        // Mode records are mapped once from the list. A mode repeated in the list makes Add throw,
        // and a missing mode returns null.
        if (m_QuestModeInfoMap == null)
        {
            m_QuestModeInfoMap = new Dictionary<gEnum.QUEST_MODE, CMDataQuestModeInfo>();
            foreach (CMDataQuestModeInfo info in m_QuestModeInfoList)
            {
                m_QuestModeInfoMap.Add(info.m_QuestMode, info);
            }
        }
        if (m_QuestModeInfoMap.ContainsKey(questMode))
        {
            return m_QuestModeInfoMap[questMode];
        }

        return null;
    }

    //--------------------------------------------------------------//
    // 에디터에서 항목 추가
    //--------------------------------------------------------------//
    public void AddQuestModeInfo()
    {
        if (m_QuestModeInfoList == null) m_QuestModeInfoList = new List<CMDataQuestModeInfo>();

        CMDataQuestModeInfo item = new CMDataQuestModeInfo();
        m_QuestModeInfoList.Add(item);
    }
}
