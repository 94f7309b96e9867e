// what the player has paid, in money, over all time
public class CMMyDataPayInfos
{
	public int m_nPayCount;
	public int m_nPayTotal;

	public CMMyDataPayInfos()
	{
	}

	public void OnLoadProfile()
	{
		m_nPayCount = NcPlayerPrefs.GetInt("m_MyPayInfos_nPayCount", m_nPayCount);
		m_nPayTotal = NcPlayerPrefs.GetInt("m_MyPayInfos_nPayTotal", m_nPayTotal);
	}

	public void OnSaveProfile()
	{
		NcPlayerPrefs.SetInt("m_MyPayInfos_nPayCount", m_nPayCount);
		NcPlayerPrefs.SetInt("m_MyPayInfos_nPayTotal", m_nPayTotal);
	}
}
