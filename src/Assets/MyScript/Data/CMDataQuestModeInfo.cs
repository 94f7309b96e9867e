using UnityEngine;

// 퀘스트 레벨 별 정보.
//
[System.Serializable]
public class CMDataQuestModeInfo
{
    public gEnum.QUEST_MODE m_QuestMode;

    /// <summary>
    /// One threshold per possible star, so the array length equals the maximum star count.
    /// </summary>
    public float[] m_fStarRates = new float[CMDataQuestManager.m_nMaxStarCount];
}
