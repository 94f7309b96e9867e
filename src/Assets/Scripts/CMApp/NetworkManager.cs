/*
 * Each public method packs its arguments into a flat key and value message under a route name and
 * hands it to Request. Request adds the user id and asks CMDatabaseManager whether that route is
 * answered locally. If it is, the local manager runs it; otherwise CMGameServerConnector sends it.
 * The answer comes back as a JsonObject to the caller's callback, which deserializes it into the
 * matching response type, as OnRespFriendList does for the friend list.
 */
using System;
using System.Collections;
using SimpleJson;
using UnityEngine;

// sends the game's requests: to the local server (CMDatabaseManager) where it has the route, else to the game server
public class NetworkManager : MonoBehaviour
{
	public enum PAYMENT_TYPE { DIAMOND = 1, REVIVE = 2, UNLOCK = 3, PACKAGE = 4 }
	public enum GAME_VALUE_PROMOTION_PLUG { BALANCE_OF_POWER_SET }

	public static NetworkManager inst = null;

	public CMUiPanelPopupWaitBox m_WaitBox;

	void Awake()
	{
		// Calls through NetworkManager.inst work only after this component has woken, and CMApp
		// adds it in its own Awake.
		inst = this;
	}

	// keyValues: key, value, key, value ... with the value types the handler reads
	protected void Request(string url, string userId, Action<JsonObject> callback, params object[] keyValues)
	{
		// One RequestInfo carries the route, the message and the callback, and both paths below
		// read from it.
		RequestInfo reqInfo = new RequestInfo();
		reqInfo.m_RequestUrl = url;
		reqInfo.m_callBackResponse = callback;
		// A null userId, as for req_my_id and req_timestamp, sends no USER_ID field at all.
		if (userId != null)
		{
			reqInfo.m_requsetMsg.Add("USER_ID", userId);
		}
		// Steps by two, reading a key and then its value, so keyValues needs an even count. For
		// example, ("ITEM_CODE", 7, "MISSION_ID", 2) adds two fields, while an odd count makes
		// keyValues[i + 1] run past the end.
		for (int i = 0; i < keyValues.Length; i += 2)
		{
			reqInfo.m_requsetMsg.Add((string)keyValues[i], keyValues[i + 1]);
		}

		// The local manager decides for each request. With no CMDatabaseManager instance, every
		// route goes to the game server.
		if (CMDatabaseManager.Instance != null && CMDatabaseManager.Instance.IsLocalRequest(reqInfo))
		{
			CMDatabaseManager.Instance.StartRequestLocal(reqInfo);
		}
		else
		{
			// The server path is given the route, the built message and the callback, not the
			// RequestInfo itself.
			CMGameServerConnector.Request(reqInfo.m_RequestUrl, reqInfo.m_requsetMsg, callback);
		}
	}

	public void OnRespFriendList(JsonObject result)
	{
		// A null result is dropped quietly, and a failed response or one without data leaves the
		// friend list as it was.
		if (result == null)
		{
			return;
		}
		RespFriendList resp = RespFriendList.Deserialize(result);
		if (resp.IsSuccess() && resp.data != null)
		{
			CMApp.playerData.UpdateFriends(resp.data.FRIEND_LIST);
		}
	}

	// ---- local routes
	public void req_my_id(int bindType, string bindValue, Action<JsonObject> callback) { Request("connector.entryPro01.req_my_id", null, callback); }
	/// <summary>
	/// CMApp's login calls req_my_id, req_my_info, req_config_info and req_my_daily in that order,
	/// each one inside the previous one's callback.
	/// </summary>
	public void req_my_info(string userId, Action<JsonObject> callback) { Request("connector.entryPro02.req_my_info", userId, callback); }
	public void req_friend_list(string userId, Action<JsonObject> callback) { Request("connector.entryPro03.req_friend_list", userId, callback); }
	public void send_my_reset(string userId, string nickName, int headId, Action<JsonObject> callback) { Request("connector.entryPro04.send_my_reset", userId, callback, "USER_NICKER", nickName, "USER_HEAD_ID", headId); }
	public void req_my_notify(string userId, Action<JsonObject> callback) { Request("connector.entryPro07.req_my_notify", userId, callback); }
	public void req_friend_near(string userId, Action<JsonObject> callback) { Request("connector.entryPro08.req_friend_near", userId, callback); }
	public void req_reward_login(string userId, int loginCounter, Action<JsonObject> callback) { Request("connector.entryPro11.req_reward_login", userId, callback, "LOGIN_COUNTER", loginCounter); }
	public void req_reward_task(string userId, int taskCode, Action<JsonObject> callback) { Request("connector.entryPro12.req_reward_task", userId, callback, "TASK_CODE", taskCode); }
	public void req_buy_coin(string userId, int coinId, Action<JsonObject> callback) { Request("connector.entryPro13.req_buy_coin", userId, callback, "ID", coinId); }
	public void req_buy_dia(string userId, int diaId, Action<JsonObject> callback) { Request("connector.entryPro14.req_buy_dia", userId, callback, "ID", diaId); }
	/// <summary>
	/// The field order differs from the parameter order: upgradeCode goes out last, as
	/// CHAR_UPGRADE_CODE.
	/// </summary>
	public void req_upgrade_char(string userId, int charCode, int upgradeCode, int missionId, Action<JsonObject> callback) { Request("connector.entryPro15.req_upgrade_char", userId, callback, "CHAR_CODE", charCode, "MISSION_ID", missionId, "CHAR_UPGRADE_CODE", upgradeCode); }
	/// <summary>
	/// playKey is a long sent as EPISODE_RKEY, the same key that req_play_end uses for its playKey.
	/// </summary>
	public void req_episode_relive(string userId, int episodeId, long playKey, int bonusCoin, Action<JsonObject> callback) { Request("connector.entryPro16.req_episode_relive", userId, callback, "EPISODE_ID", episodeId, "EPISODE_RKEY", playKey, "BONUS_COIN", bonusCoin); }
	public void req_upgrade_wings(string userId, int wingsCode, int superUp, int missionId, Action<JsonObject> callback) { Request("connector.entryPro17.req_upgrade_wings", userId, callback, "WINGS_CODE", wingsCode, "SUPER_UP", superUp, "MISSION_ID", missionId); }
	public void req_buy_energy(string userId, int energyId, Action<JsonObject> callback) { Request("connector.entryPro18.req_buy_energy", userId, callback, "ENERGY_ID", energyId); }
	public void req_buy_item(string userId, int itemCode, int missionId, Action<JsonObject> callback) { Request("connector.entryPro19.req_buy_item", userId, callback, "ITEM_CODE", itemCode, "MISSION_ID", missionId); }
	public void req_buy_char(string userId, int charCode, Action<JsonObject> callback) { Request("connector.entryPro20.req_buy_char", userId, callback, "CHAR_CODE", charCode); }
	public void req_buy_wings(string userId, int wingCode, int wingCodeAdded, Action<JsonObject> callback) { Request("connector.entryPro21.req_buy_wings", userId, callback, "WING_CODE", wingCode, "WING_CODE_ADDED", wingCodeAdded); }
	public void req_buy_wand(string userId, int wandCode, Action<JsonObject> callback) { Request("connector.entryPro22.req_buy_wand", userId, callback, "WAND_CODE", wandCode); }
	public void req_my_daily(string userId, Action<JsonObject> callback) { Request("connector.entryPro25.req_my_daily", userId, callback); }
	public void req_play_start(string userId, bool inGuide, int episodeId, int[] useItemList, int missionWarpId, int missionTeleportId, Action<JsonObject> callback)
	{
		// inGuide becomes 1 or 0, and useItemList goes out as the int array itself under
		// USE_ITEM_LIST.
		Request("connector.entryPro26.req_play_start", userId, callback, "IN_GUIDE", inGuide ? 1 : 0, "EPISODE_ID", episodeId, "USE_ITEM_LIST", useItemList, "MISSION_WARP_ID", missionWarpId, "MISSION_TELEPORT_ID", missionTeleportId);
	}
	public void req_play_end(string userId, int coin, int key, int episodeId, long playKey, int score, int milestone, int runLen, int pass, int killMon, int killBoss, int missionMonsterId, int missionBossId, int missionDistanceId, Action<JsonObject> callback)
	{
		// Thirteen fields plus USER_ID. coin and key go out as COIN_COUNT and COUNT_KEY, and
		// killMon and killBoss go out as EPISODE_MONSTER_COUNT and EPISODE_BOSS_COUNT.
		Request("connector.entryPro27.req_play_end", userId, callback, "EPISODE_ID", episodeId, "EPISODE_RKEY", playKey, "EPISODE_SCORE", score, "EPISODE_MILESTONE", milestone, "EPISODE_RUN_LEN", runLen, "PASS", pass,
			"COIN_COUNT", coin, "COUNT_KEY", key, "MISSION_MONSTER_ID", missionMonsterId, "MISSION_BOSS_ID", missionBossId, "MISSION_DISTANCE_ID", missionDistanceId, "EPISODE_MONSTER_COUNT", killMon, "EPISODE_BOSS_COUNT", killBoss);
	}
	public void req_turntable(string userId, int missionId, Action<JsonObject> callback) { Request("connector.entryPro28.req_turntable", userId, callback, "MISSION_ID", missionId); }
	public void req_select_update(string userId, int charCode, int wandCode, int attWings1, int attWings2, int attWings3, int buffWings, Action<JsonObject> callback)
	{
		// Sends the whole current loadout at once: character, wand, three attack wings and one
		// buff wing, each as its code.
		Request("connector.entryPro29.req_select_update", userId, callback, "CUR_CHAR_CODE", charCode, "CUR_WAND_CODE", wandCode, "CUR_ATT_WINGS_CODE_1", attWings1, "CUR_ATT_WINGS_CODE_2", attWings2, "CUR_ATT_WINGS_CODE_3", attWings3, "CUR_BUFF_WINGS_CODE", buffWings);
	}
	public void req_use_item(string userId, int itemCode, int missionId, Action<JsonObject> callback) { Request("connector.entryPro31.req_use_item", userId, callback, "ITEM_CODE", itemCode, "MISSION_ID", missionId); }
	public void req_user_simple(string userId, Action<JsonObject> callback) { Request("connector.entryPro33.req_user_simple", userId, callback); }
	/// <summary>
	/// VERSION is the config version the client holds. CMApp passes
	/// playerData.m_ConfigInfo.m_nVersion and feeds the answer to OnResConfigInfo.
	/// </summary>
	public void req_config_info(string userId, int version, Action<JsonObject> callback) { Request("connector.entryPro34.req_config_info", userId, callback, "VERSION", version); }
	public void req_energy_update(string userId, Action<JsonObject> callback) { Request("connector.entryPro35.req_energy_update", userId, callback); }
	// the cost fields tell the payment; the local server grants by BUY_CODE and BUY_ID alone
	public void req_pay_com(string userId, int buyCode, int buyId, int costRmb, string costKey, int costOrg, int costMode, int costDia, Action<JsonObject> callback)
	{
		Request("connector.entryPro36.req_pay_com", userId, callback, "BUY_CODE", buyCode, "BUY_ID", buyId);
	}
	public void req_unlock_wing_slot(string userId, int slotId, Action<JsonObject> callback) { Request("connector.entryPro41.req_unlock_wing_slot", userId, callback, "SLOT_ID", slotId); }

	// ---- the game server's routes
	public void req_timestamp(Action<JsonObject> callback) { Request("connector.entryPro00.req_timestamp", null, callback); }
	/// <summary>
	/// These friend and energy routes go to CMGameServerConnector unless IsLocalRequest claims
	/// them, like every other route.
	/// </summary>
	public void req_get_energy(string userId, string friendId, Action<JsonObject> callback) { Request("connector.entryPro09.req_get_energy", userId, callback, "FRIEND_ID", friendId); }
	public void send_my_invite(string userId, string friendId, Action<JsonObject> callback) { Request("connector.entryPro05.send_my_invite", userId, callback, "FRIEND_ID", friendId); }
	public void send_my_answer(string userId, string friendId, int answer, Action<JsonObject> callback) { Request("connector.entryPro06.send_my_answer", userId, callback, "FRIEND_ID", friendId, "ANSWER", answer); }
	public void send_energy_to_friend(string userId, string friendId, int missionId, Action<JsonObject> callback) { Request("connector.entryPro10.send_energy_to_friend", userId, callback, "FRIEND_ID", friendId, "MISSION_ID", missionId); }
}
