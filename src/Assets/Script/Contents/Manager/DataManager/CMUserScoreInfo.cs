using gEnum;

// one line of the episode ranking: the player or a friend, with the high scores of the three episodes
public class CMUserScoreInfo
{
	public string m_UserID = string.Empty;
	public string m_UserName = string.Empty;
	public int m_HeadID;
	public int m_SendFlag;
	public CHAR_CODE m_CharCode;
	public int m_nBonusRate;
	public int[] m_EpScore = new int[3];
	public int[] m_EpStage = new int[3];

	public CMUserScoreInfo()
	{
	}

	public CMUserScoreInfo(string userId, string userName, int headId, CHAR_CODE charCode, int[] epScores, int[] epStages, int bonusRate)
	{
		m_UserID = userId;
		m_UserName = userName;
		m_HeadID = headId;
		m_CharCode = charCode;
		m_EpScore = epScores;
		m_EpStage = epStages;
		m_nBonusRate = bonusRate;
	}

	// nEpNum is 1..3
	public int GetEpisodeScore(int nEpNum)
	{
		return m_EpScore[nEpNum - 1];
	}

	public int GetEpisodeScoreSum()
	{
		int nSum = 0;
		foreach (int nScore in m_EpScore) nSum += nScore;
		return nSum;
	}
}
