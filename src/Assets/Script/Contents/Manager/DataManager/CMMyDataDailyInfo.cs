// today's login, attendance, energy gifts and daily tasks (req_my_daily)
public class CMMyDataDailyInfo
{
	/// <summary>
	/// Zero while today's attendance reward is not taken. isShowAttend reads it.
	/// </summary>
	public int IS_ATTEND;
	public int LOGIN_COUNTER;
	public int ENERGY_TAKE_COUNT;
	public int ENERGY_SEND_COUNT;
	public int TASK_DAILY_1;
	public int TASK_DAILY_2;
	public int TASK_DAILY_3;

	public CMMyDataDailyInfo()
	{
	}

	// the attendance reward of today is not taken yet
	public bool isShowAttend()
	{
		// True only when attendance is still open and the player has logged in at least once, so a
		// LOGIN_COUNTER of 0 hides the offer.
		return IS_ATTEND == 0 && LOGIN_COUNTER > 0;
	}

	/// <summary>
	/// Overwrites every field from the server's answer, so nothing from before is kept.
	/// </summary>
	public void OnResUserInfo(RespMyDaily._inline_data data)
	{
		IS_ATTEND = data.IS_ATTEND;
		LOGIN_COUNTER = data.LOGIN_COUNTER;
		ENERGY_TAKE_COUNT = data.ENERGY_TAKE_COUNT;
		ENERGY_SEND_COUNT = data.ENERGY_SEND_COUNT;
		TASK_DAILY_1 = data.TASK_DAILY_1;
		TASK_DAILY_2 = data.TASK_DAILY_2;
		TASK_DAILY_3 = data.TASK_DAILY_3;
	}

	public void OnLoadProfile()
	{
		// Each field's current value is the default, so a missing key leaves that field unchanged.
		IS_ATTEND = NcPlayerPrefs.GetInt("m_MyDailyInfo_IS_ATTEND", IS_ATTEND);
		LOGIN_COUNTER = NcPlayerPrefs.GetInt("m_MyDailyInfo_LOGIN_COUNTER", LOGIN_COUNTER);
		ENERGY_TAKE_COUNT = NcPlayerPrefs.GetInt("m_MyDailyInfo_ENERGY_TAKE_COUNT", ENERGY_TAKE_COUNT);
		ENERGY_SEND_COUNT = NcPlayerPrefs.GetInt("m_MyDailyInfo_ENERGY_SEND_COUNT", ENERGY_SEND_COUNT);
		TASK_DAILY_1 = NcPlayerPrefs.GetInt("m_MyDailyInfo_TASK_DAILY_1", TASK_DAILY_1);
		TASK_DAILY_2 = NcPlayerPrefs.GetInt("m_MyDailyInfo_TASK_DAILY_2", TASK_DAILY_2);
		TASK_DAILY_3 = NcPlayerPrefs.GetInt("m_MyDailyInfo_TASK_DAILY_3", TASK_DAILY_3);
	}

	public void OnSaveProfile()
	{
		// These keys must match those in OnLoadProfile letter for letter, or the value is not
		// found on the next load.
		NcPlayerPrefs.SetInt("m_MyDailyInfo_IS_ATTEND", IS_ATTEND);
		NcPlayerPrefs.SetInt("m_MyDailyInfo_LOGIN_COUNTER", LOGIN_COUNTER);
		NcPlayerPrefs.SetInt("m_MyDailyInfo_ENERGY_TAKE_COUNT", ENERGY_TAKE_COUNT);
		NcPlayerPrefs.SetInt("m_MyDailyInfo_ENERGY_SEND_COUNT", ENERGY_SEND_COUNT);
		NcPlayerPrefs.SetInt("m_MyDailyInfo_TASK_DAILY_1", TASK_DAILY_1);
		NcPlayerPrefs.SetInt("m_MyDailyInfo_TASK_DAILY_2", TASK_DAILY_2);
		NcPlayerPrefs.SetInt("m_MyDailyInfo_TASK_DAILY_3", TASK_DAILY_3);
	}
}
