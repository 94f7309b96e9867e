/*
 * Tracks one episode for the player: its season and episode numbers, lock state, milestone, and
 * its last, previous and best target scores. It also builds a ranking of the player and friends.
 * SetLastEpisodeInfo records a finished run and rebuilds the ranking. Until it or UpdateRankList
 * has run, GetMyRank returns 0 and GetRankList and GetMyScoreInfo return null.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CMMyDataEpisodeNode
{
    public enum EPISODE_STATE
    {
        LOCK = 0,           // 닫힘.
        OPEN = 1,           // 열림.
    }

    public int m_nSeasonNum;      // 시즌 번호.
    public int m_nEpisodeNum;     // 레벨 번호.
    public int m_nEpisodeMileStone = 1;  // 최종 싱글 플레이 지점.
    public int m_nHighStageNum = 1;     // 레벨 주차별 최대 스테이지 번호.
    public EPISODE_STATE m_EpisodeState = EPISODE_STATE.LOCK;
    public int m_EpisodeRunLen = 0;  // 최고 기록 달리기 거리.

    public bool m_bRenewalHighScore;
    public int m_nTargetHighScore;
    public int m_nTargetPrevScore;
    public int m_nTargetLastScore;
    public float m_fCurrentWaveRate;

    public void SetEpisodeInfo(int nSeasonNum, int nEpisodeNum)
    {
        m_nSeasonNum = nSeasonNum;
        m_nEpisodeNum = nEpisodeNum;

        // Only season 1 episode 1 is opened here, and every other episode keeps its existing
        // state, which starts as LOCK.
        if (nSeasonNum == 1 && nEpisodeNum == 1)
        {
            m_EpisodeState = EPISODE_STATE.OPEN;
        }
    }

    public CMDataEpisodeInfo GetGameDataEpisodeInfo()
    {
        return CMDataEpisodeManager.inst.GetEpisodeDataInfo(m_nSeasonNum, m_nEpisodeNum);
    }

    public void SetLastEpisodeInfo(int nTargetScore, int nCurrentStageNum, float fCurrentWaveRate)
    {
        m_nEpisodeMileStone = nCurrentStageNum;
        m_fCurrentWaveRate = fCurrentWaveRate;

        // The old last score becomes the previous one before the new score is stored.
        m_nTargetPrevScore = m_nTargetLastScore;
        m_nTargetLastScore = nTargetScore;

        // Only a strictly higher score counts as a new best. With a best of 500, a run of 600 sets
        // the best to 600 and the flag to true, while a run of 500 clears the flag.
        if (m_nTargetHighScore < m_nTargetLastScore)
        {
            m_nTargetHighScore = m_nTargetLastScore;
            m_bRenewalHighScore = true;
        }
        else
        {
            m_bRenewalHighScore = false;
        }

        UpdateRankList();
    }

    private class NcComparerScoreInfo : IComparer<CMUserScoreInfo>
    {
        protected int m_nEpNum;

        public NcComparerScoreInfo(int nEpNum)
        {
            // Episode numbers are clamped to 1..3. Returning 1 when a scores lower places higher
            // scores first.
            if (nEpNum < 1) nEpNum = 1;
            else if (nEpNum > 3) nEpNum = 3;
            m_nEpNum = nEpNum;
        }

        public int Compare(CMUserScoreInfo a, CMUserScoreInfo b)
        {
            if (a.GetEpisodeScore(m_nEpNum) < b.GetEpisodeScore(m_nEpNum)) return 1;
            if (a.GetEpisodeScore(m_nEpNum) > b.GetEpisodeScore(m_nEpNum)) return -1;
            return 0;
        }
    }

    private class NcComparerScoreInfoSum : IComparer<CMUserScoreInfo>
    {
        public NcComparerScoreInfoSum() {}

        public int Compare(CMUserScoreInfo a, CMUserScoreInfo b)
        {
            int sumA = a.GetEpisodeScoreSum();
            int sumB = b.GetEpisodeScoreSum();

            // Orders by the sum of episode scores, highest first.
            return (sumA < sumB) ? 1
                : (sumA > sumB) ? -1 : 0;
        }
    }

    protected List<CMUserScoreInfo> m_RankList = null;

    public void UpdateRankList()
    {
        m_RankList = new List<CMUserScoreInfo>();
        // The bonus rate is turned into a whole percent by truncation, so 0.257 becomes 25.
        int bonusRate = (int)(CMApp.playerData.m_MyPlayerQuestInfos.GetCurrentPlayerQuestBonusRate() * 100);
        var ep = CMApp.playerData.m_MyPlayerEpisodeInfos;
        // The player's own entry is rebuilt from the current profile each time, with best scores
        // and milestones for episodes 1 to 3.
        m_RankList.Add(new CMUserScoreInfo(
            CMApp.playerData.m_UserID,
            CMApp.playerData.m_MyUserInfos.m_UserName,
            CMApp.playerData.m_MyUserInfos.m_nUserHead,
            CMApp.playerData.m_MyUserInfos.m_CurrentCharCode,
            new int[3] { ep.GetPlayerEpisodeHighScore(1), ep.GetPlayerEpisodeHighScore(2), ep.GetPlayerEpisodeHighScore(3) },
            new int[3] { ep.GetPlayerEpisodeMileStone(1), ep.GetPlayerEpisodeMileStone(2), ep.GetPlayerEpisodeMileStone(3) },
            bonusRate));

        if (CMApp.playerData.m_MyUserFriendArray != null)
        {
            foreach (CMUserScoreInfo info in CMApp.playerData.m_MyUserFriendArray)
            {
                m_RankList.Add(info);
            }
        }

        // List.Sort is not stable, so entries with equal sums may come out in any order.
        m_RankList.Sort(new NcComparerScoreInfoSum());
    }

    public int GetHighRankScore()
    {
        return m_nTargetHighScore;
    }

    public int GetHighTotalScore()
    {
        // Adds the bonus share, truncated to an int. A best of 1000 with a rate of 0.2 gives 1000
        // + 200 = 1200, and GetHighQuestScore returns the 200 alone.
        return m_nTargetHighScore + (int)(m_nTargetHighScore * CMApp.playerData.m_MyPlayerQuestInfos.GetCurrentPlayerQuestBonusRate());
    }

	public int GetHighQuestScore(){
		return (int)(m_nTargetHighScore * CMApp.playerData.m_MyPlayerQuestInfos.GetCurrentPlayerQuestBonusRate());
	}
    
    public bool IsLastHighScore()
    {
        return m_bRenewalHighScore;
    }

    /// <summary>
    /// list는 1부터 시작.
    /// </summary>
    /// <returns></returns>
    public int GetMyRank()
    {
        if (m_RankList == null) return 0;

        int count = m_RankList.Count;
        // Scans from the end and returns the 1-based position of the last entry with the player's
        // ID, while GetMyScoreInfo scans from the front.
        while (--count >= 0)
        {
            if (m_RankList[count].m_UserID == CMApp.playerData.m_UserID)
                return count + 1;
        }
        return 0;
    }

    public List<CMUserScoreInfo> GetRankList()
    {
        return m_RankList;
    }

	public CMUserScoreInfo GetMyScoreInfo(){
		if (m_RankList == null) return null;

		for(int i=0; i<m_RankList.Count; i++){
			if (m_RankList[i].m_UserID == CMApp.playerData.m_UserID){
				return m_RankList[i];
			}
		}
		return null;
	}
}
