using UnityEngine;

// 레벨 정보
// 스테이지 목록
[System.Serializable]
public class CMDataEpisodeInfo
{
    /// <summary>
    /// m_nEpisodeNum is the key CMDataEpisodeList.GetDataInfo looks entries up by, so each must be
    /// unique.
    /// </summary>
    public string m_nEpisodeName;   // 이름.
    public int m_nEpisodeNum;       // 번호.
    public int m_nStageCount;       // 스테이지 수
}
