/*
 * Gives game code one place to reach episode data. The static inst points at the instance, lookups
 * by number go to the attached episode list, and the current-episode queries go through the
 * player's episode records in CMApp.playerData.
 */
using UnityEngine;

// 레벨 관리
//

public class CMDataEpisodeManager : MonoBehaviour
{
	public CMDataEpisodeList		m_EpisodeDataList;

    //--------------------------------------------------------------//
	// 개체 생성
    //--------------------------------------------------------------//
	public static CMDataEpisodeManager	inst = null;
	/// <summary>
	/// Each constructed instance overwrites inst, so the most recently created manager is the one
	/// reached through inst.
	/// </summary>
	private CMDataEpisodeManager()
	{
		inst = this;
	}

    //--------------------------------------------------------------//
    // 레벨 데이터 총 수 추출
    //--------------------------------------------------------------//
    public int GetCurrentEpisodeCount()
    {
        return m_EpisodeDataList.m_DataInfoList.Count;
    }

    //--------------------------------------------------------------//
    // 레벨 데이터에서 정보 추출
    //--------------------------------------------------------------//
    protected int m_nTempDataIndex = 0;

    public CMDataEpisodeInfo GetCurrentGameDataEpisodeInfo()
    {
        // Resolves the player's current episode node, then asks that node for its static data,
        // which calls back into GetEpisodeDataInfo on inst.
        return CMApp.playerData.m_MyPlayerEpisodeInfos.GetCurrentPlayerEpisodeInfo().GetGameDataEpisodeInfo();
    }
    
    public CMMyDataEpisodeNode GetCurrentPlayerEpisodeInfo()
    {
        return CMApp.playerData.m_MyPlayerEpisodeInfos.GetCurrentPlayerEpisodeInfo();
    }
    
    //--------------------------------------------------------------//
    // 초기화
    //--------------------------------------------------------------//
	void Awake()
    {
    }

    //--------------------------------------------------------------//
    // 시즌/레벨에 대한 데이터 정보 
    //--------------------------------------------------------------//
    public CMDataEpisodeInfo GetEpisodeDataInfo(int nSeasonNum, int nEpisodeNum)
    {
        // Looks up by episode number in the single attached list and returns null when no record
        // has that number.
        return m_EpisodeDataList.GetDataInfo(nEpisodeNum);
    }
}
