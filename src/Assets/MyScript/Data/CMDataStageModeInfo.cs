using UnityEngine;

// 퀘스트 레벨 별 정보.
//
[System.Serializable]
public class CMDataStageModeInfo
{
    public gEnum.STAGE_MODE m_StageMode;

    /// <summary>
    /// One threshold per possible star, so the array length equals the maximum star count.
    /// </summary>
    public float[] m_fStarRates = new float[CMDataStageManager.m_nMaxStarCount];
}
