/*
 * Loads every text once, when the static inst is created, into a dictionary keyed by the text id's
 * name. The GetLocalText overloads turn a TEXT_ID value into that name and fill in up to two
 * arguments with string.Format.
 */
using System.Collections.Generic;
using UnityEngine;

// the game's texts (Resources txt/local_text: one "TEXT_ID=text" a line, {0} and {1} take the arguments)
public class CMLocalManager
{
	/// <summary>
	/// The names must match the keys in the text file exactly, since lookup goes through ToString.
	/// </summary>
	public enum TEXT_ID
	{
		PAY_SUCCESS, PAY_FAIL,
		MSG_BUY_WING_QUERY, MSG_BUY_WING_QUERY_MAX,
		NPC_HELP_SELECT_TASK, NPC_STORE_OPENING, NPC_FULLLEVEL, NPC_BUY_OK,
		MSG_MAIL_ENERGY_RECEIVED, MSG_MAIL_ENERGY_RECEIVE, MSG_MAIL_ENERGY_RECEIVING, MSG_MAIL_ENERGY_RECEIVE_FAIL,
		MSG_MAIL_ENERGY_FULL, MSG_MAIL_ENERGY_RECEIVE_FULL, MSG_MAIL_ENERGY_RECEIVE_AND,
		EPISODE_STAGE,
		MSG_FRIEND_ENERGY_NO_TO_SEND, MSG_FRIEND_ENERGY_SENDING, MSG_FRIEND_ENERGY_SEND_FAIL,
		MSG_MISSION_OVER, MSG_MISSION_DISCRIBE, MSG_MISSION_REWARD_RECEIVING, MSG_MISSION_REWARD_RECEIVE_FAIL,
		MSG_UNLOCK_WINGSLOT, MSG_UNLOCK_WINGSLOT_WARNING,
		MSG_NEEDWING_BUYWING_QUERY, MSG_BUY_COIN_QUERY, MSG_BUY_DIA_QUERY, MSG_BUY_OK, MSG_CHARGE_OK,
		MSG_FRIENDS_FEATURE_COME_SOON, MSG_BUY_WINGS_GACHA_QUERY, MSG_BUY_ATTWINGS_QUERY, MSG_BUY_BUFWINGS_QUERY,
		MSG_SERVICE, MSG_BUY_CLASS_QUERY, MSG_NEEDDIA_BUYDIA_QUERY, MSG_BUY_WINGS_GACHA_EGG,
		WING_NORMAL_FULL, MSG_UPDATE_OK, MSG_PACKAGE_UPPERLIMIT, MSG_FLASHSALE_UPPERLIMIT,
	}

	public static CMLocalManager inst = new CMLocalManager();

	protected Dictionary<string, string> m_Texts = new Dictionary<string, string>();

	protected CMLocalManager()
	{
		foreach (string line in BRIVABEX.CMUtils.ReadLinesInFile("txt/local_text"))
		{
			int nSplit = line.IndexOf('=');
			// Lines with no '=', or with one at the start, are skipped. The text keeps everything
			// after the first '=', and a repeated key keeps its last line.
			if (nSplit > 0) m_Texts[line.Substring(0, nSplit)] = line.Substring(nSplit + 1);
		}
	}

	protected string GetText(string key)
	{
		string text;
		// A missing key comes back as the key itself, so an id without a text shows its name
		// instead of failing.
		return m_Texts.TryGetValue(key, out text) ? text : key;
	}

	public string GetLocalText(TEXT_ID textId)
	{
		return GetText(textId.ToString());
	}

	public string GetLocalText(TEXT_ID textId, string arg0)
	{
		return string.Format(GetText(textId.ToString()), arg0);
	}

	public string GetLocalText(TEXT_ID textId, string arg0, string arg1)
	{
		return string.Format(GetText(textId.ToString()), arg0, arg1);
	}

	public string GetLocalWingsAttackName(int nIndex)
	{
		// The entry holds comma-separated names. nIndex picks one by position and must be below
		// their count, or the indexing throws.
		return GetText("WINGS_ATTACK_NAME").Split(',')[nIndex];
	}

	public string GetLocalWingsBuffName(int nIndex)
	{
		return GetText("WINGS_BUFF_NAME").Split(',')[nIndex];
	}
}
