/*
 * Keeps the server's configuration lists and their version, fills them from a RespConfigInfo,
 * turns entries into display text, and stores them in NcPlayerPrefs as one JSON text.
 * OnSaveProfile builds JSON with a code and a data object keyed by the names of the response's
 * data fields. OnLoadProfile passes that text back through RespConfigInfo.Deserialize and
 * OnResConfigInfo, so a stored profile takes the same path as a server answer.
 */
using System.Collections.Generic;

// the server's configuration the client shows: task rewards, attendance rewards, the diamond shop (req_config_info)
public class CMConfigInfo
{
	// the class of mission (ConfigTaskLimit) that counts each kind of progress
	public enum TASK_TYPE { ENGERY = 1000, COIN = 3000, MONSTER = 3300, BOSS = 3400, KEY = 3600, DISTANCE = 3700 }

	public int m_nVersion = 0;
	protected List<REWARD_Info> m_RewardTaskList = new List<REWARD_Info>();
	protected List<REWARD_Info> m_RewardAttendList = new List<REWARD_Info>();
	protected List<SHOP_Dia_Info> m_ShopDiaList = new List<SHOP_Dia_Info>();

	public CMConfigInfo()
	{
	}

	// 201: the client has this version already
	public void OnResConfigInfo(RespConfigInfo resp)
	{
		// A failed answer leaves version and lists as they are. In a successful one, a null list
		// keeps the old list, and any other list is rebuilt from the array.
		if (!resp.IsSuccess()) return;
		m_nVersion = resp.data.VERSION;
		if (resp.data.CONFIG_REWARD_TASK != null) m_RewardTaskList = new List<REWARD_Info>(resp.data.CONFIG_REWARD_TASK);
		if (resp.data.CONFIG_REWARD_ATTEND != null) m_RewardAttendList = new List<REWARD_Info>(resp.data.CONFIG_REWARD_ATTEND);
		if (resp.data.CONFIG_SHOP_DIA != null) m_ShopDiaList = new List<SHOP_Dia_Info>(resp.data.CONFIG_SHOP_DIA);
	}

	public SHOP_Dia_Info GetShopDiaNode(int nIndex)
	{
		// An index past the end gives a new SHOP_Dia_Info instead of an exception.
		return nIndex < m_ShopDiaList.Count ? m_ShopDiaList[nIndex] : new SHOP_Dia_Info();
	}

	public REWARD_Info GetTaskReward(int nTaskId)
	{
		// The default value of REWARD_Info when no reward has that ID.
		return m_RewardTaskList.Find(r => r.ID == nTaskId);
	}

	public string GetTaskUISprite(REWARD_Info reward)
	{
		return "mission_icon_" + reward.TASK_COND_TYPE;
	}

	// the names of the task classes (ConfigTaskLimit), by TASK_COND_TYPE
	protected static readonly string[] TaskNames = { "每日任务", "成长", "攻击等级", "技能等级", "击杀目标", "击杀BOSS", "击杀升级BOSS", "解锁", "通关", "分享" };

	public string GetTaskTitle(REWARD_Info reward)
	{
		// Types 10 and up give an empty name. ID 3305 with type 4 gives the name at index 4, a
		// space and 5.
		string name = reward.TASK_COND_TYPE < TaskNames.Length ? TaskNames[reward.TASK_COND_TYPE] : string.Empty;
		return string.Format("{0} {1}", name, reward.ID % 100);
	}

	public string GetTaskCondDetail(REWARD_Info reward)
	{
		// "n0" adds the current culture's group separators, e.g. 12000 becomes "12,000" in English
		// cultures.
		return reward.TASK_COND.ToString("n0");
	}

	// the rewards: 1 coin, 2 diamond, 3 key, 4 energy, 5 item
	public string GetTaskRewardDetail(REWARD_Info reward)
	{
		// Each part starts with a space or is empty, so unknown types add nothing and the final
		// Trim drops the leading space.
		string detail = RewardText(reward.REWARD_TYPE_1, reward.REWARD_VAL_1);
		detail += RewardText(reward.REWARD_TYPE_2, reward.REWARD_VAL_2);
		detail += RewardText(reward.REWARD_TYPE_3, reward.REWARD_VAL_3);
		return detail.Trim();
	}

	protected string RewardText(int nType, int nValue)
	{
		switch (nType)
		{
			case 1: return " 硬币 x" + nValue;
			case 2: return " 钻石 x" + nValue;
			case 3: return " 钥匙 x" + nValue;
			case 4: return " 体力 x" + nValue;
			case 5: return " " + CMGameConstant.ItemCode.ItemNameByCode(nValue);
		}
		return string.Empty;
	}

	public void OnLoadProfile()
	{
		// The version is read first, but if OnResConfigInfo accepts the stored answer, it replaces
		// the version with the VERSION inside the JSON.
		m_nVersion = NcPlayerPrefs.GetInt("m_ConfigInfo_nVersion", m_nVersion);
		string text = NcPlayerPrefs.GetString("m_ConfigInfo_Json", string.Empty);
		if (text.Length > 0) OnResConfigInfo(RespConfigInfo.Deserialize((SimpleJson.JsonObject)SimpleJson.SimpleJson.DeserializeObject(text)));
	}

	public void OnSaveProfile()
	{
		NcPlayerPrefs.SetInt("m_ConfigInfo_nVersion", m_nVersion);
		SimpleJson.JsonObject data = new SimpleJson.JsonObject();
		data["VERSION"] = m_nVersion;
		data["CONFIG_REWARD_TASK"] = m_RewardTaskList.ConvertAll(ToJson);
		data["CONFIG_REWARD_ATTEND"] = m_RewardAttendList.ConvertAll(ToJson);
		data["CONFIG_SHOP_DIA"] = m_ShopDiaList.ConvertAll(d => { SimpleJson.JsonObject o = new SimpleJson.JsonObject(); o["ID"] = d.ID; o["COST"] = d.COST; o["COUNT"] = d.COUNT; o["PRESENTER"] = d.PRESENTER; o["EXT_TYPE"] = d.EXT_TYPE; o["EXT_VAL"] = d.EXT_VAL; return o; });
		SimpleJson.JsonObject json = new SimpleJson.JsonObject();
		json["code"] = 200;
		json["data"] = data;
		NcPlayerPrefs.SetString("m_ConfigInfo_Json", SimpleJson.SimpleJson.SerializeObject(json));
	}

	/// <summary>
	/// Only these nine fields outlive a save and load, so a field added to REWARD_Info is lost on
	/// reload unless it is written here too.
	/// </summary>
	protected static SimpleJson.JsonObject ToJson(REWARD_Info r)
	{
		SimpleJson.JsonObject o = new SimpleJson.JsonObject();
		o["ID"] = r.ID; o["TASK_COND"] = r.TASK_COND; o["TASK_COND_TYPE"] = r.TASK_COND_TYPE;
		o["REWARD_TYPE_1"] = r.REWARD_TYPE_1; o["REWARD_VAL_1"] = r.REWARD_VAL_1;
		o["REWARD_TYPE_2"] = r.REWARD_TYPE_2; o["REWARD_VAL_2"] = r.REWARD_VAL_2;
		o["REWARD_TYPE_3"] = r.REWARD_TYPE_3; o["REWARD_VAL_3"] = r.REWARD_VAL_3;
		return o;
	}
}
