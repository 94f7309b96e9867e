/*
 * Holds the editable stage records of one group, identified by m_nGroupNum, and finds a record by
 * stage number. The first GetDataInfo call builds a dictionary keyed by number from the list.
 * GetDataList and AddItemInfo create the list when it is null so editor code can append.
 */
using UnityEngine;
using System.Collections.Generic;

// 퀘스트 목록

[SerializeField]
public class CMDataStageList : CMDataBaseList
{
    public List<CMDataStageInfo>    m_DataInfoList;
    protected Dictionary<int, CMDataStageInfo> m_DataInfoMap;

    public int m_nGroupNum;

    //--------------------------------------------------------------//
    // 퀘스트 데이터 리스트 추가
    //--------------------------------------------------------------//
    void Awake()
    {
    }

    public List<CMDataStageInfo> GetDataList()
    {
        if (m_DataInfoList == null) m_DataInfoList = new List<CMDataStageInfo>();

        return m_DataInfoList;
    }

    //--------------------------------------------------------------//
    // 퀘스트 데이터 정보 추출
    //--------------------------------------------------------------//
    public CMDataStageInfo GetDataInfo(int nStageNum)
    {
        // The map is built once and reused, so records added after the first lookup are not found
        // here. Duplicate stage numbers make Add throw while the map is built.
        if (m_DataInfoMap == null)
        {
            m_DataInfoMap = new Dictionary<int, CMDataStageInfo>();
            foreach (CMDataStageInfo info in m_DataInfoList)
            {
                m_DataInfoMap.Add(info.m_nStageNum, info);
            }
        }
        if (m_DataInfoMap.ContainsKey(nStageNum))
        {
            return m_DataInfoMap[nStageNum];
        }

        return null;
    }

    //--------------------------------------------------------------//
    // 에디터에서 항목 추가
    //--------------------------------------------------------------//
    public void AddItemInfo()
    {
        if (m_DataInfoList == null)
            m_DataInfoList = new List<CMDataStageInfo>();

        CMDataStageInfo item = new CMDataStageInfo();
        m_DataInfoList.Add(item);
    }
}
