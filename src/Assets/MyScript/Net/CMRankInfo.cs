/// <summary>
/// Holds one ranking entry: a player name paired with a score.
/// </summary>
public class CMRankInfo
{
	public string m_Name;
	public int m_Score;
}
