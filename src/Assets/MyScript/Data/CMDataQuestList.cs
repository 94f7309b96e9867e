/*
 * Holds the editable quest records of one group, identified by m_nGroupNum, and finds a record by
 * quest number. The first GetDataInfo call builds a dictionary keyed by number from the list.
 * GetDataList and AddItemInfo create the list when it is null so editor code can append.
 */
using UnityEngine;
using System.Collections.Generic;

// 퀘스트 목록

[SerializeField]
public class CMDataQuestList : CMDataBaseList
{
    public List<CMDataQuestInfo>    m_DataInfoList;
    protected Dictionary<int, CMDataQuestInfo> m_DataInfoMap;

    public int m_nGroupNum;

    //--------------------------------------------------------------//
    // 퀘스트 데이터 리스트 추가
    //--------------------------------------------------------------//
    void Awake()
    {
    }

    public List<CMDataQuestInfo> GetDataList()
    {
        if (m_DataInfoList == null) m_DataInfoList = new List<CMDataQuestInfo>();

        return m_DataInfoList;
    }

    //--------------------------------------------------------------//
    // 퀘스트 데이터 정보 추출
    //--------------------------------------------------------------//
    public CMDataQuestInfo GetDataInfo(int nQuestNum)
    {
        // The map is built once and reused, so records added after the first lookup are not found
        // here. Duplicate quest numbers make Add throw while the map is built.
        if (m_DataInfoMap == null)
        {
            m_DataInfoMap = new Dictionary<int, CMDataQuestInfo>();
            foreach (CMDataQuestInfo info in m_DataInfoList)
            {
                m_DataInfoMap.Add(info.m_nQuestNum, info);
            }
        }
        if (m_DataInfoMap.ContainsKey(nQuestNum))
        {
            return m_DataInfoMap[nQuestNum];
        }

        return null;
    }

    //--------------------------------------------------------------//
    // 에디터에서 항목 추가
    //--------------------------------------------------------------//
    public void AddItemInfo()
    {
        if (m_DataInfoList == null)
            m_DataInfoList = new List<CMDataQuestInfo>();

        CMDataQuestInfo item = new CMDataQuestInfo();
        m_DataInfoList.Add(item);
    }
}
