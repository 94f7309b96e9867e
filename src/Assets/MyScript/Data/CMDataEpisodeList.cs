/*
 * Holds an editable list of episode records and finds one by episode number. The first GetDataInfo
 * call builds a dictionary keyed by number from the list, and every later lookup is answered from
 * it. GetDataList and AddItemInfo create the list on demand so editor code can append records.
 */
using UnityEngine;
using System.Collections.Generic;

// 레벨 목록

[SerializeField]
public class CMDataEpisodeList : CMDataBaseList
{
	public List<CMDataEpisodeInfo>	m_DataInfoList;
	
    protected Dictionary<int, CMDataEpisodeInfo>	m_DataInfoMap;

    public int m_nSeasonNum;			// 시즌 번호.

    //--------------------------------------------------------------//
    // 스테이지 데이터 리스트 추가
    //--------------------------------------------------------------//
	void Awake()
    {
    }

	public List<CMDataEpisodeInfo> GetDataList()
	{
		if (m_DataInfoList == null) m_DataInfoList = new List<CMDataEpisodeInfo> ();
		
		return m_DataInfoList;
	}
    //--------------------------------------------------------------//
    // 게임 데이터 정보 추출
    //--------------------------------------------------------------//
    public CMDataEpisodeInfo GetDataInfo(int nEpisodeNum)
    {
        // The map is built once and then reused, so records added to the list afterwards are not
        // in it. Two records with the same number make Add throw while the map is built.
        if (m_DataInfoMap == null)
        {
            m_DataInfoMap = new Dictionary<int, CMDataEpisodeInfo>();
            foreach (CMDataEpisodeInfo info in m_DataInfoList)
            {
                m_DataInfoMap.Add(info.m_nEpisodeNum, info);
            }
        }
        if (m_DataInfoMap.ContainsKey(nEpisodeNum))
        {
            return m_DataInfoMap[nEpisodeNum];
        }
        return null;
    }

    //--------------------------------------------------------------//
    // 에디터에서 항목 추가
    //--------------------------------------------------------------//
	public void AddItemInfo()
	{
		if (m_DataInfoList == null) m_DataInfoList = new List<CMDataEpisodeInfo>();

		CMDataEpisodeInfo item = new CMDataEpisodeInfo();
		m_DataInfoList.Add(item);
	}
}
