/*
 * Turns parsed JSON server replies into typed response objects, one class per kind of reply, and
 * every class derives from RespBase. Each static Deserialize creates a fresh instance and first
 * lets ParseCode read the shared status fields from the top level. Classes with a payload then
 * copy known keys from the nested "data" object into their pre-allocated _inline_data holder. A
 * missing key leaves its field at the type default, so it cannot be told apart from a real zero or
 * null. List-valued keys are converted element by element through the element type's own
 * Deserialize, keeping the server's order.
 */
using UnityEngine;
using System;
using SimpleJson;

public class ReqMyId : RespBase
{
	/// <summary>
	/// Allocated up front so data is never null, even when the reply has no "data" object. In that
	/// case USER_ID stays null and IS_NEW stays 0, which reads the same as the old-player value.
	/// </summary>
	public _inline_data data = new _inline_data ();
	/// <summary>
	/// 玩家的ID数据
	/// </summary>
	public class _inline_data
	{
		/// <summary>
		/// 请求返回的用户ID
		/// </summary>
		public string USER_ID;
		/// <summary>
		/// 0表示老玩家，1表示新玩家
		/// </summary>
		public int IS_NEW;
	}
	/// <summary>
	/// 反序列化需要解析的数据
	/// </summary>
	public static new ReqMyId Deserialize (JsonObject json)
	{
		// The static Deserialize methods use new to hide RespBase.Deserialize rather than override
		// it, so callers must name the concrete class to get this parser.
		ReqMyId rsp = new ReqMyId ();
		// Status is read before the payload, so code and codemsg are set even when "data" is
		// absent; if there is no "code" key, code keeps its 404 default.
		rsp.ParseCode (json);
		// One out slot is shared by every lookup below; each TryGetValue assigns it again, so no
		// branch sees the previous key's value.
		object value = null;
		if (json.TryGetValue ("data", out value)) {
			// The payload must be a JSON object, because any other type makes this cast throw
			// InvalidCastException instead of being skipped.
			JsonObject _Dic_msg = (JsonObject)value;
			if (_Dic_msg.TryGetValue ("USER_ID", out value)) {
				// Convert.ToString also accepts a numeric ID, for example the number 1024 becomes
				// "1024".
				rsp.data.USER_ID = Convert.ToString (value);
			}
			if (_Dic_msg.TryGetValue ("IS_NEW", out value)) {
				// Convert.ToInt32 accepts whatever numeric type the JSON parser produced, and a
				// fractional value is rounded to the nearest integer.
				rsp.data.IS_NEW = Convert.ToInt32 (value);
			}
		}

		return rsp;
	}
}
/// <summary>
/// Full player profile reply, holding currency counts, equipped item codes, timestamps, lock states
/// and the owned collections.
/// </summary>
public class ReqMyInfo : RespBase
{
	/// <summary>
	/// Pre-allocated like every other payload holder, so a reply without "data" still gives a
	/// usable object whose counts are 0 and whose lists are null.
	/// </summary>
	public _inline_data data = new _inline_data ();
	/// <summary>
	///  玩家注册数据 
	/// </summary>
	public class _inline_data
	{
		/// <summary>
		/// 用户ID
		/// </summary>
		public string USER_ID;
		/// <summary>
		/// 用户昵称
		/// </summary>
		public string USER_NICKER;
		/// <summary>
		/// 用户头像
		/// </summary>
		public int USER_HEAD_ID;
		/// <summary>
		/// 金币数量
		/// </summary>
		public int COUNT_COIN;
		/// <summary>
		/// 钻石数量
		/// </summary>
		public int COUNT_DIA;
		/// <summary>
		/// 钥匙数量
		/// </summary>
		public int COUNT_KEY;
		/// <summary>
		/// 精力数量
		/// </summary>
		public int COUNT_ENERGY;
		/// <summary>
		/// 目前使用的角色code
		/// </summary>
		public int CUR_CHAR_CODE;
		/// <summary>
		/// 目前使用的魔杖code
		/// </summary>
		public int CUR_WAND_CODE;
		/// <summary>
		/// 目前使用的进攻翅膀code
		/// </summary>
		public int CUR_ATT_WINGS_CODE_1;
		/// <summary>
		/// 目前使用的进攻翅膀code
		/// </summary>
		public int CUR_ATT_WINGS_CODE_2;
		/// <summary>
		/// 目前使用的进攻翅膀code
		/// </summary>
		public int CUR_ATT_WINGS_CODE_3;
		/// <summary>
		/// 目前使用的辅助翅膀code
		/// </summary>
		public int CUR_BUFF_WINGS_CODE;

		/// <summary>
		/// 最后修改时间
		/// </summary>
		public long LAST_TIME;
		/// <summary>
		/// 精力更新时间
		/// </summary>
		public long ENERGY_RUN_TIME;

		/// <summary>
		/// 裂月解锁状态：-1关闭 0开启
		/// </summary>
		public int ATTACK_WING2_LOCK;
		/// <summary>
		/// 魔龙解锁状态：-1关闭 0开启
		/// </summary>
		public int ATTACK_WING3_LOCK;
		/// <summary>
		/// 拥有的人物列表(不可删除)
		/// </summary>
		public CHAR_Info[] MY_CHAR_LIST;
		/// <summary>
		/// 拥有的魔杖列表(不可删除)
		/// </summary>
		public WAND_Info[] MY_WAND_LIST;
		/// <summary>
		/// 拥有的翅膀列地(不可删除)
		/// </summary>
		public WINGS_Info[] MY_WINGS_LIST;
		/// <summary>
		/// 拥有的物品列表
		/// </summary>
		public ITEM_Info[] MY_ITEM_LIST;
		/// <summary>
		/// 解锁关卡
		/// </summary>
		public EPISODE_Info[] MY_EPISODE_LIST;
		/// <summary>
		/// 任务完成情况
		/// </summary>
		public MISSION_Info[] MY_MISSION_LIST;
		/// <summary>
		/// 限时购物列表
		/// </summary>
		public SHOP_PACKAGE_INFO[] MY_SHOP_PACKAGE_LIST;
	}
	/// <summary>
	/// 反序列化需要解析的数据
	/// </summary>
	public static new ReqMyInfo Deserialize (JsonObject json)
	{
		ReqMyInfo rsp = new ReqMyInfo ();
		// Reads code and codemsg first, so callers can check IsOK even when the profile payload is
		// missing.
		rsp.ParseCode (json);
		object value = null;
		// Every key below is looked up on its own, so the order of these blocks does not matter
		// and a reply may send any subset of them.
		if (json.TryGetValue ("data", out value)) {
			JsonObject _Dic_msg = (JsonObject)value;
			if (_Dic_msg.TryGetValue ("USER_ID", out value)) {
				rsp.data.USER_ID = Convert.ToString (value);
			}
			if (_Dic_msg.TryGetValue ("USER_NICKER", out value)) {
				rsp.data.USER_NICKER = Convert.ToString (value);
			}
			if (_Dic_msg.TryGetValue ("USER_HEAD_ID", out value)) {
				rsp.data.USER_HEAD_ID = Convert.ToInt32 (value);
			}


			// A currency key that is absent leaves its count at 0, the same value as a real empty
			// balance.
			if (_Dic_msg.TryGetValue ("COUNT_COIN", out value)) {
				rsp.data.COUNT_COIN = Convert.ToInt32 (value);
			}
			if (_Dic_msg.TryGetValue ("COUNT_DIA", out value)) {
				rsp.data.COUNT_DIA = Convert.ToInt32 (value);
			}
			if (_Dic_msg.TryGetValue ("COUNT_KEY", out value)) {
				rsp.data.COUNT_KEY = Convert.ToInt32 (value);
			}
			if (_Dic_msg.TryGetValue ("COUNT_ENERGY", out value)) {
				rsp.data.COUNT_ENERGY = Convert.ToInt32 (value);
			}
			if (_Dic_msg.TryGetValue ("CUR_CHAR_CODE", out value)) {
				rsp.data.CUR_CHAR_CODE = Convert.ToInt32 (value);
			}
			if (_Dic_msg.TryGetValue ("CUR_WAND_CODE", out value)) {
				rsp.data.CUR_WAND_CODE = Convert.ToInt32 (value);
			}
			// The three attack-wing slots are stored as three separate fields, one per key suffix
			// _1 to _3, rather than as an array.
			if (_Dic_msg.TryGetValue ("CUR_ATT_WINGS_CODE_1", out value)) {
				rsp.data.CUR_ATT_WINGS_CODE_1 = Convert.ToInt32 (value);
			}
			if (_Dic_msg.TryGetValue ("CUR_ATT_WINGS_CODE_2", out value)) {
				rsp.data.CUR_ATT_WINGS_CODE_2 = Convert.ToInt32 (value);
			}
			if (_Dic_msg.TryGetValue ("CUR_ATT_WINGS_CODE_3", out value)) {
				rsp.data.CUR_ATT_WINGS_CODE_3 = Convert.ToInt32 (value);
			}
			if (_Dic_msg.TryGetValue ("CUR_BUFF_WINGS_CODE", out value)) {
				rsp.data.CUR_BUFF_WINGS_CODE = Convert.ToInt32 (value);
			}
			// Time values go through Convert.ToInt64, so values beyond the int range still convert
			// where Convert.ToInt32 would throw OverflowException.
			if (_Dic_msg.TryGetValue ("LAST_TIME", out value)) {
				rsp.data.LAST_TIME = Convert.ToInt64 (value);
			}
			if (_Dic_msg.TryGetValue ("ENERGY_RUN_TIME", out value)) {
				rsp.data.ENERGY_RUN_TIME = Convert.ToInt64 (value);
			}
			// The -1/0 lock values are stored unchanged; a missing key yields 0, which the field
			// comment defines as unlocked.
			if (_Dic_msg.TryGetValue ("ATTACK_WING2_LOCK", out value)) {
				rsp.data.ATTACK_WING2_LOCK = Convert.ToInt32 (value);
			}
			if (_Dic_msg.TryGetValue ("ATTACK_WING3_LOCK", out value)) {
				rsp.data.ATTACK_WING3_LOCK = Convert.ToInt32 (value);
			}
			// Every list is rebuilt as a new array sized to the JSON array. An empty JSON array
			// gives a zero-length array, while a missing key leaves the field null, so readers
			// must handle both cases.
			if (_Dic_msg.TryGetValue ("MY_CHAR_LIST", out value)) {
				// The value must be a JSON array and each element a JSON object, otherwise the
				// casts throw.
				JsonArray _Dic_array_verProject = (JsonArray)value;
				rsp.data.MY_CHAR_LIST = new CHAR_Info[_Dic_array_verProject.Count];
				for (int i = 0; i < _Dic_array_verProject.Count; ++i) {
					// Element parsing is delegated to CHAR_Info.Deserialize, and index i of the
					// result matches index i of the reply.
					rsp.data.MY_CHAR_LIST [i] = CHAR_Info.Deserialize ((JsonObject)_Dic_array_verProject [i]);
				}
			}
			if (_Dic_msg.TryGetValue ("MY_WAND_LIST", out value)) {
				// The same local name is declared again in each if block; this compiles because
				// every block has its own scope.
				JsonArray _Dic_array_verProject = (JsonArray)value;
				rsp.data.MY_WAND_LIST = new WAND_Info[_Dic_array_verProject.Count];
				for (int i = 0; i < _Dic_array_verProject.Count; ++i) {
					rsp.data.MY_WAND_LIST [i] = WAND_Info.Deserialize ((JsonObject)_Dic_array_verProject [i]);
				}
			}			
			if (_Dic_msg.TryGetValue ("MY_WINGS_LIST", out value)) {
				JsonArray _Dic_array_verProject = (JsonArray)value;
				rsp.data.MY_WINGS_LIST = new WINGS_Info[_Dic_array_verProject.Count];
				for (int i = 0; i < _Dic_array_verProject.Count; ++i) {
					// Wing entries are parsed by WINGS_Info.Deserialize, and this list is separate
					// from the three equipped attack-wing code fields read above.
					rsp.data.MY_WINGS_LIST [i] = WINGS_Info.Deserialize ((JsonObject)_Dic_array_verProject [i]);
				}
			}
			if (_Dic_msg.TryGetValue ("MY_ITEM_LIST", out value)) {
				JsonArray _Dic_array_verProject = (JsonArray)value;
				rsp.data.MY_ITEM_LIST = new ITEM_Info[_Dic_array_verProject.Count];
				for (int i = 0; i < _Dic_array_verProject.Count; ++i) {
					rsp.data.MY_ITEM_LIST [i] = ITEM_Info.Deserialize ((JsonObject)_Dic_array_verProject [i]);
				}
			}

			if (_Dic_msg.TryGetValue ("MY_EPISODE_LIST", out value)) {
				JsonArray _Dic_array_verProject = (JsonArray)value;
				rsp.data.MY_EPISODE_LIST = new EPISODE_Info[_Dic_array_verProject.Count];
				for (int i = 0; i < _Dic_array_verProject.Count; ++i) {
					// Episode entries are parsed by EPISODE_Info.Deserialize, the same element
					// parser that RespFriendInfo uses for a friend's scores.
					rsp.data.MY_EPISODE_LIST [i] = EPISODE_Info.Deserialize ((JsonObject)_Dic_array_verProject [i]);
				}
			}

			if (_Dic_msg.TryGetValue ("MY_MISSION_LIST", out value)) {
				JsonArray _Dic_array_verProject = (JsonArray)value;
				rsp.data.MY_MISSION_LIST = new MISSION_Info[_Dic_array_verProject.Count];
				for (int i = 0; i < _Dic_array_verProject.Count; ++i) {
					rsp.data.MY_MISSION_LIST [i] = MISSION_Info.Deserialize ((JsonObject)_Dic_array_verProject [i]);
				}
			}

			// Unlike the other lists, this key is also skipped when the value's text form is
			// empty, for example when an empty string is sent instead of an array. The field then
			// stays null instead of reaching the JsonArray cast.
			if (_Dic_msg.TryGetValue ("MY_SHOP_PACKAGE_LIST", out value)&&value.ToString().Length>0) {
				JsonArray _Dic_array_verProject = (JsonArray)value;
				rsp.data.MY_SHOP_PACKAGE_LIST = new SHOP_PACKAGE_INFO[_Dic_array_verProject.Count];
				for (int i = 0; i < _Dic_array_verProject.Count; ++i) {
					rsp.data.MY_SHOP_PACKAGE_LIST [i] = SHOP_PACKAGE_INFO.Deserialize ((JsonObject)_Dic_array_verProject [i]);
				}
			}
		}
		// Always returns a new object; a reply without a payload leaves every field at its default
		// rather than returning null.
		return rsp;
	}
}
/// <summary>
/// Friend list reply. Here the payload class is declared after Deserialize, but the data field
/// initializer still runs when the object is constructed.
/// </summary>
public class RespFriendList : RespBase
{
	public _inline_data data = new _inline_data ();
	/// <summary>
	/// 反序列化需要解析的数据
	/// </summary>
	public static new RespFriendList Deserialize (JsonObject json)
	{
		RespFriendList rsp = new RespFriendList ();
		rsp.ParseCode (json);
		object value = null;
		if (json.TryGetValue ("data", out value)) {
			JsonObject _Dic_msg = (JsonObject)value;
			// If FRIEND_LIST is absent, the field stays null rather than becoming an empty array.
			if (_Dic_msg.TryGetValue ("FRIEND_LIST", out value)) {
				JsonArray _Dic_array_verProject = (JsonArray)value;
				rsp.data.FRIEND_LIST = new FRIEND_Info[_Dic_array_verProject.Count];
				for (int i = 0; i < _Dic_array_verProject.Count; ++i) {
					// Each entry is parsed by FRIEND_Info.Deserialize in server order, so position
					// i in the JSON array is position i in the result.
					rsp.data.FRIEND_LIST [i] = FRIEND_Info.Deserialize ((JsonObject)_Dic_array_verProject [i]);
				}
			}
		}
		return rsp;
	}
	public class _inline_data
	{

		/// <summary>
		/// 返回的好友列表
		/// </summary>
		public FRIEND_Info[] FRIEND_LIST;
	}
};
/// <summary>
/// Reply that only carries a status. Deserialize reads code and codemsg and ignores anything under
/// "data".
/// </summary>
public class RespMyReset : RespBase
{

	/// <summary>
	/// 反序列化需要解析的数据
	/// </summary>
	public static new RespMyReset Deserialize (JsonObject json)
	{
		RespMyReset rsp = new RespMyReset ();
		// No payload is parsed, so IsOK, IsSuccess and the codemsg text are the only results
		// available from this reply.
		rsp.ParseCode (json);
		return rsp;
	}
}
/// <summary>
/// Status-only reply like RespMyReset; any "data" content is ignored.
/// </summary>
public class RespFriendInvite : RespBase
{

	/// <summary>
	/// 反序列化需要解析的数据
	/// </summary>
	public static new RespFriendInvite Deserialize (JsonObject json)
	{
		RespFriendInvite rsp = new RespFriendInvite ();
		rsp.ParseCode (json);
		return rsp;
	}
}
/// <summary>
/// Status-only reply; only the code and codemsg read by ParseCode are kept.
/// </summary>
public class RespMyAnswer : RespBase
{

	/// <summary>
	/// 反序列化需要解析的数据
	/// </summary>
	public static new RespMyAnswer Deserialize (JsonObject json)
	{
		RespMyAnswer rsp = new RespMyAnswer ();
		rsp.ParseCode (json);
		return rsp;
	}
}
/// <summary>
/// Notification list reply; its single array payload is parsed the same way as the friend list.
/// </summary>
public class RespMyNotify : RespBase
{
	public _inline_data data = new _inline_data ();
	public class _inline_data
	{
		/// <summary>
		/// 好友通知列表
		/// </summary>
		public NOTIFY_Info[] NOTIFY;
	}
    
	/// <summary>
	/// 反序列化需要解析的数据
	/// </summary>
	public static new RespMyNotify Deserialize (JsonObject json)
	{
		RespMyNotify rsp = new RespMyNotify ();
		rsp.ParseCode (json);

		object value = null;
		if (json.TryGetValue ("data", out value)) {
			JsonObject _Dic_msg = (JsonObject)value;
			if (_Dic_msg.TryGetValue ("NOTIFY", out value)) {
				JsonArray _Dic_array_verProject = (JsonArray)value;
				// The array length follows the JSON count, so zero notifications give a
				// zero-length array, not null.
				rsp.data.NOTIFY = new NOTIFY_Info[_Dic_array_verProject.Count];
				for (int i = 0; i < _Dic_array_verProject.Count; ++i) {
					rsp.data.NOTIFY [i] = NOTIFY_Info.Deserialize ((JsonObject)_Dic_array_verProject [i]);
				}
			}
		}
		return rsp;
	}
}
/// <summary>
/// Nearby-players reply whose payload is a single NEAR_PERSON array.
/// </summary>
public class RespFriendNear : RespBase
{
	/// <summary>
	///  返回附近的玩家信息
	/// </summary>
	public _inline_data data = new _inline_data ();
	public class _inline_data
	{
		/// <summary>
		/// 附近的玩家列表
		/// </summary>
		public NEAR_Info[] NEAR_PERSON;
	}
	/// <summary>
	/// 反序列化需要解析的数据
	/// </summary>
	public static new RespFriendNear Deserialize (JsonObject json)
	{
		RespFriendNear rsp = new RespFriendNear ();
		rsp.ParseCode (json);
		object value = null;
		if (json.TryGetValue ("data", out value)) {
			JsonObject _Dic_msg = (JsonObject)value;
			if (_Dic_msg.TryGetValue ("NEAR_PERSON", out value)) {
				JsonArray _Dic_array_verProject = (JsonArray)value;
				rsp.data.NEAR_PERSON = new NEAR_Info[_Dic_array_verProject.Count];
				for (int i = 0; i < _Dic_array_verProject.Count; ++i) {
					// NEAR_Info.Deserialize parses each entry, and each element must be a JSON
					// object.
					rsp.data.NEAR_PERSON [i] = NEAR_Info.Deserialize ((JsonObject)_Dic_array_verProject [i]);
				}
			}
		}
		return rsp;
	}
};
/// <summary>
/// Reply with one friend's profile fields plus that friend's per-episode results.
/// </summary>
public class RespFriendInfo : RespBase
{
	public _inline_data data = new _inline_data ();
	public class _inline_data
	{
		/// <summary>
		/// 返回的对比数据---好友的userid
		/// </summary>
		public string FRIEND_ID;
		/// <summary>
		/// 返回的对比数据---好友昵称
		/// </summary>
		public string USER_NICKER;
		/// <summary>
		/// 返回的对比数据---好友头像
		/// </summary>
		public int USER_HEAD_ID;
		/// <summary>
		/// 精力发送标志 1已发送
		/// </summary>
		public int SEND_FLAG;
		/// <summary>
		/// 返回的对比数据---好友的成绩
		/// </summary>
		public EPISODE_Info[] EPISODE_SCORE;
	}
	/// <summary>
	/// 反序列化需要解析的数据
	/// </summary>
	public static new RespFriendInfo Deserialize (JsonObject json)
	{
		RespFriendInfo rsp = new RespFriendInfo ();
		rsp.ParseCode (json);
		object value = null;
		if (json.TryGetValue ("data", out value)) {
			JsonObject _Dic_msg = (JsonObject)value;
			// The friend's ID is kept as a string via Convert.ToString, matching how the player's
			// own USER_ID is read.
			if (_Dic_msg.TryGetValue ("FRIEND_ID", out value)) {
				rsp.data.FRIEND_ID = Convert.ToString (value);
			}
			if (_Dic_msg.TryGetValue ("USER_NICKER", out value)) {
				rsp.data.USER_NICKER = Convert.ToString (value);
			}
			if (_Dic_msg.TryGetValue ("USER_HEAD_ID", out value)) {
				rsp.data.USER_HEAD_ID = Convert.ToInt32 (value);
			}
			// A missing SEND_FLAG reads as 0, the same as the value for energy not yet sent.
			if (_Dic_msg.TryGetValue ("SEND_FLAG", out value)) {
				rsp.data.SEND_FLAG = Convert.ToInt32 (value);
			}
			if (_Dic_msg.TryGetValue ("EPISODE_SCORE", out value)) {
				// This block uses its own local name but follows the same array-to-typed-array
				// pattern as the other list fields.
				JsonArray _Dic_array_EPISODE_SCORE = (JsonArray)value;
				rsp.data.EPISODE_SCORE = new EPISODE_Info[_Dic_array_EPISODE_SCORE.Count];
				for (int i = 0; i < _Dic_array_EPISODE_SCORE.Count; ++i) {
					// Entries go through EPISODE_Info.Deserialize, the same parser used for the
					// player's own MY_EPISODE_LIST.
					rsp.data.EPISODE_SCORE [i] = EPISODE_Info.Deserialize ((JsonObject)_Dic_array_EPISODE_SCORE [i]);
				}
			}
		}

		return rsp;
	}
}
/// <summary>
/// Reply to sending energy to a friend; its payload is a single counter.
/// </summary>
public class RespEnergyToFriend : RespBase
{
	public _inline_data data = new _inline_data ();
	public class _inline_data
	{
		/// <summary>
		/// 精力发送后，每天完成的好友赠送任务数量
		/// </summary>
		public int MISSION_SUM;
	}
	/// <summary>
	/// 反序列化需要解析的数据
	/// </summary>
	public static new RespEnergyToFriend Deserialize (JsonObject json)
	{
		RespEnergyToFriend rsp = new RespEnergyToFriend ();
		rsp.ParseCode (json);
		object value = null;
		if (json.TryGetValue ("data", out value)) {
			JsonObject _Dic_msg = (JsonObject)value;
			// A missing key leaves MISSION_SUM at 0, so a zero here does not prove the server
			// returned a count.
			if (_Dic_msg.TryGetValue ("MISSION_SUM", out value)) {
				rsp.data.MISSION_SUM = Convert.ToInt32 (value);
			}
		}

		return rsp;
	}
}
/// <summary>
/// Login-reward reply carrying currency counts, the rewarded item code and count, and LAST_TIME.
/// </summary>
public class RespRewardLogin : RespBase
{

	public _inline_data data = new _inline_data ();
	public class _inline_data
	{

		/// <summary>
		/// 金币数量
		/// </summary>
		public int COUNT_COIN;
		/// <summary>
		/// 钻石数量
		/// </summary>
		public int COUNT_DIA;
		/// <summary>
		/// 钥匙数量
		/// </summary>
		public int COUNT_KEY;
		/// <summary>
		/// 精力数量
		/// </summary>
		public int COUNT_ENERGY;
		/// <summary>
		/// 奖励道具编码
		/// </summary>
		public int ITEM_CODE;
		/// <summary>
		/// 奖励数量（角色魔杖1个）
		/// </summary>
		public int ITEM_COUNT;
		/// <summary>
		/// 最后修改时间
		/// </summary>
		public long LAST_TIME;
	}
	/// <summary>
	/// 反序列化需要解析的数据
	/// </summary>
	public static new RespRewardLogin Deserialize (JsonObject json)
	{
		RespRewardLogin rsp = new RespRewardLogin ();
		rsp.ParseCode (json);
		object value = null;
		if (json.TryGetValue ("data", out value)) {
			JsonObject _Dic_msg = (JsonObject)value;

			// LAST_TIME is read first here, but each key is independent, so the read order has no
			// effect.
			if (_Dic_msg.TryGetValue ("LAST_TIME", out value)) {
				rsp.data.LAST_TIME = Convert.ToInt64 (value);
			}
				
			if (_Dic_msg.TryGetValue ("COUNT_COIN", out value)) {
				rsp.data.COUNT_COIN = Convert.ToInt32 (value);
			}
			if (_Dic_msg.TryGetValue ("COUNT_DIA", out value)) {
				rsp.data.COUNT_DIA = Convert.ToInt32 (value);
			}
			if (_Dic_msg.TryGetValue ("COUNT_KEY", out value)) {
				rsp.data.COUNT_KEY = Convert.ToInt32 (value);
			}
			if (_Dic_msg.TryGetValue ("COUNT_ENERGY", out value)) {
				rsp.data.COUNT_ENERGY = Convert.ToInt32 (value);
			}

			// ITEM_CODE and ITEM_COUNT are read as separate keys; a reply that omits one leaves it
			// at 0 without affecting the other.
			if (_Dic_msg.TryGetValue ("ITEM_CODE", out value)) {
				rsp.data.ITEM_CODE = Convert.ToInt32 (value);
			}
			if (_Dic_msg.TryGetValue ("ITEM_COUNT", out value)) {
				rsp.data.ITEM_COUNT = Convert.ToInt32 (value);
			}

		}
		return rsp;
	}
}
/// <summary>
/// Task-reward reply: the same reward fields as the login reward plus task progress fields.
/// </summary>
public class RespRewardTask : RespBase
{

	public _inline_data data = new _inline_data ();
	public class _inline_data
	{

		/// <summary>
		/// 金币数量
		/// </summary>
		public int COUNT_COIN;
		/// <summary>
		/// 钻石数量
		/// </summary>
		public int COUNT_DIA;
		/// <summary>
		/// 钥匙数量
		/// </summary>
		public int COUNT_KEY;
		/// <summary>
		/// 精力数量
		/// </summary>
		public int COUNT_ENERGY;
		/// <summary>
		/// 奖励道具编码
		/// </summary>
		public int ITEM_CODE;
		/// <summary>
		/// 奖励数量（角色魔杖1个）
		/// </summary>
		public int ITEM_COUNT;
		/// <summary>
		/// 任务领取code
		/// </summary>
		public int TASK_MISSION_ID;
		/// <summary>
		/// 需要的任务总数量
		/// </summary>
		public int MISSION_SUM;
		/// <summary>
		/// 完成的任务数量
		/// </summary>
		public int MISSION_COND;
		/// <summary>
		/// 任务完成标志---1已完成
		/// </summary>
		public int MISSION_CLOSE;

		/// <summary>
		/// 最后修改时间
		/// </summary>
		public long LAST_TIME;

	}
	/// <summary>
	/// 反序列化需要解析的数据
	/// </summary>
	public static new RespRewardTask Deserialize (JsonObject json)
	{
		RespRewardTask rsp = new RespRewardTask ();
		rsp.ParseCode (json);
		object value = null;
		if (json.TryGetValue ("data", out value)) {
			JsonObject _Dic_msg = (JsonObject)value;

			if (_Dic_msg.TryGetValue ("LAST_TIME", out value)) {
				rsp.data.LAST_TIME = Convert.ToInt64 (value);
			}

			if (_Dic_msg.TryGetValue ("COUNT_COIN", out value)) {
				rsp.data.COUNT_COIN = Convert.ToInt32 (value);
			}
			if (_Dic_msg.TryGetValue ("COUNT_DIA", out value)) {
				rsp.data.COUNT_DIA = Convert.ToInt32 (value);
			}
			if (_Dic_msg.TryGetValue ("COUNT_KEY", out value)) {
				rsp.data.COUNT_KEY = Convert.ToInt32 (value);
			}
			if (_Dic_msg.TryGetValue ("COUNT_ENERGY", out value)) {
				rsp.data.COUNT_ENERGY = Convert.ToInt32 (value);
			}
			if (_Dic_msg.TryGetValue ("ITEM_CODE", out value)) {
				rsp.data.ITEM_CODE = Convert.ToInt32 (value);
			}
			if (_Dic_msg.TryGetValue ("ITEM_COUNT", out value)) {
				rsp.data.ITEM_COUNT = Convert.ToInt32 (value);
			}
			// TASK_MISSION_ID, MISSION_SUM, MISSION_COND and MISSION_CLOSE are copied as given and
			// nothing is derived from them here. Per the field comments, COND 3 with SUM 5 would
			// mean 3 of 5 tasks done.
			if (_Dic_msg.TryGetValue ("TASK_MISSION_ID", out value)) {
				rsp.data.TASK_MISSION_ID = Convert.ToInt32 (value);
			}
			if (_Dic_msg.TryGetValue ("MISSION_SUM", out value)) {
				rsp.data.MISSION_SUM = Convert.ToInt32 (value);
			}
			if (_Dic_msg.TryGetValue ("MISSION_COND", out value)) {
				rsp.data.MISSION_COND = Convert.ToInt32 (value);
			}
			if (_Dic_msg.TryGetValue ("MISSION_CLOSE", out value)) {
				rsp.data.MISSION_CLOSE = Convert.ToInt32 (value);
			}
		}

		return rsp;
	}
}
/// <summary>
/// Coin-purchase reply; its payload has COUNT_DIA, COUNT_COIN and LAST_TIME.
/// </summary>
public class RespBuyCoin : RespBase
{

	public _inline_data data = new _inline_data ();
	public class _inline_data
	{

		/// <summary>
		/// 钻石数量
		/// </summary>
		public int COUNT_DIA;
		/// <summary>
		/// 金币数量
		/// </summary>
		public int COUNT_COIN;
		/// <summary>
		/// 最后修改时间
		/// </summary>
		public long LAST_TIME;
	}
	/// <summary>
	/// 反序列化需要解析的数据
	/// </summary>
	public static new RespBuyCoin Deserialize (JsonObject json)
	{
		RespBuyCoin rsp = new RespBuyCoin ();
		// ParseCode runs first, so a failed purchase still exposes its code, for example 350,
		// through GetCodeDis.
		rsp.ParseCode (json);

		object value = null;
		if (json.TryGetValue ("data", out value)) {
			JsonObject _Dic_msg = (JsonObject)value;
			if (_Dic_msg.TryGetValue ("LAST_TIME", out value)) {
				rsp.data.LAST_TIME = Convert.ToInt64 (value);
			}
			if (_Dic_msg.TryGetValue ("COUNT_DIA", out value)) {
				rsp.data.COUNT_DIA = Convert.ToInt32 (value);
			}
			if (_Dic_msg.TryGetValue ("COUNT_COIN", out value)) {
				rsp.data.COUNT_COIN = Convert.ToInt32 (value);
			}
		}

		return rsp;
	}
}
/// <summary>
/// Diamond-purchase reply; only COUNT_DIA and LAST_TIME are read from the payload.
/// </summary>
public class RespBuyDia : RespBase
{

	public _inline_data data = new _inline_data ();
	public class _inline_data
	{

		/// <summary>
		/// 钻石数量
		/// </summary>
		public int COUNT_DIA;
		/// <summary>
		/// 最后修改时间
		/// </summary>
		public long LAST_TIME;
	}
	/// <summary>
	/// 反序列化需要解析的数据
	/// </summary>
	public static new RespBuyDia Deserialize (JsonObject json)
	{
		RespBuyDia rsp = new RespBuyDia ();
		rsp.ParseCode (json);

		object value = null;
		if (json.TryGetValue ("data", out value)) {
			JsonObject _Dic_msg = (JsonObject)value;
			// If LAST_TIME is absent it stays 0, the default for long.
			if (_Dic_msg.TryGetValue ("LAST_TIME", out value)) {
				rsp.data.LAST_TIME = Convert.ToInt64 (value);
			}
			if (_Dic_msg.TryGetValue ("COUNT_DIA", out value)) {
				rsp.data.COUNT_DIA = Convert.ToInt32 (value);
			}
		}

		return rsp;
	}
}
/// <summary>
/// Character-upgrade reply with currency counts, the four ability levels, LAST_TIME and
/// MISSION_SUM.
/// </summary>
public class RespUpgradeChar : RespBase
{

	public _inline_data data = new _inline_data ();
	public class _inline_data
	{

		/// <summary>
		/// Filled from the reply's COUNT_COIN and COUNT_DIA keys, and left at 0 when those keys are
		/// missing.
		/// </summary>
		public int COUNT_COIN;
		public int COUNT_DIA;
		/// <summary>
		/// 角色的进攻能力等级
		/// </summary>
		public int LEVEL_ATTACK;
		/// <summary>
		/// 角色的技能能力等级
		/// </summary>
		public int LEVEL_SKILL;
		/// <summary>
		/// 角色的生命能力等级
		/// </summary>
		public int LEVEL_HP;
		/// <summary>
		/// 角色的魔法能力等级
		/// </summary>
		public int LEVEL_MP;
		/// <summary>
		/// 最后修改时间
		/// </summary>
		public long LAST_TIME;
		/// <summary>
		/// 任务完成情况
		/// </summary>
		public int MISSION_SUM;
	}
	/// <summary>
	/// 反序列化需要解析的数据
	/// </summary>
	public static new RespUpgradeChar Deserialize (JsonObject json)
	{
		RespUpgradeChar rsp = new RespUpgradeChar ();
		rsp.ParseCode (json);
		object value = null;
		if (json.TryGetValue ("data", out value)) {
			JsonObject _Dic_msg = (JsonObject)value;

			if (_Dic_msg.TryGetValue ("LAST_TIME", out value)) {
				rsp.data.LAST_TIME = Convert.ToInt64 (value);
			}
			if (_Dic_msg.TryGetValue ("COUNT_COIN", out value)) {
				rsp.data.COUNT_COIN = Convert.ToInt32 (value);
			}
			if (_Dic_msg.TryGetValue ("COUNT_DIA", out value)) {
				rsp.data.COUNT_DIA = Convert.ToInt32 (value);
			}
            
			// Each of the four ability levels comes from its own key, so a reply may update only
			// some of them; the others read 0.
			if (_Dic_msg.TryGetValue ("LEVEL_ATTACK", out value)) {
				rsp.data.LEVEL_ATTACK = Convert.ToInt32 (value);
			}
			if (_Dic_msg.TryGetValue ("LEVEL_SKILL", out value)) {
				rsp.data.LEVEL_SKILL = Convert.ToInt32 (value);
			}
			if (_Dic_msg.TryGetValue ("LEVEL_HP", out value)) {
				rsp.data.LEVEL_HP = Convert.ToInt32 (value);
			}
			if (_Dic_msg.TryGetValue ("LEVEL_MP", out value)) {
				rsp.data.LEVEL_MP = Convert.ToInt32 (value);
			}

			if (_Dic_msg.TryGetValue ("MISSION_SUM", out value)) {
				rsp.data.MISSION_SUM = Convert.ToInt32 (value);
			}

		}

		return rsp;
	}
}
/// <summary>
/// Episode-relive reply with currency counts, LAST_TIME and the relive count for the episode.
/// </summary>
public class RespEpisodeRelive : RespBase
{
	 

	public _inline_data data = new _inline_data ();
	public class _inline_data
	{
		/// <summary>
		/// Filled from the keys of the same names; LAST_TIME goes through Convert.ToInt64 like
		/// every other time value in this file.
		/// </summary>
		public long LAST_TIME;
		public int COUNT_DIA;
		public int COUNT_COIN;
		/// <summary>
		/// 这关已续费次数
		/// </summary>
		public int RELIVE_COUNT;

	}
	/// <summary>
	/// 反序列化需要解析的数据
	/// </summary>
	public static new RespEpisodeRelive Deserialize (JsonObject json)
	{
		RespEpisodeRelive rsp = new RespEpisodeRelive ();
		rsp.ParseCode (json);
		object value = null;
		if (json.TryGetValue ("data", out value)) {
			JsonObject _Dic_msg = (JsonObject)value;

			if (_Dic_msg.TryGetValue ("LAST_TIME", out value)) {
				rsp.data.LAST_TIME = Convert.ToInt64 (value);
			}
			if (_Dic_msg.TryGetValue ("COUNT_DIA", out value)) {
				rsp.data.COUNT_DIA = Convert.ToInt32 (value);
			}
			if (_Dic_msg.TryGetValue ("COUNT_COIN", out value)) {
				rsp.data.COUNT_COIN = Convert.ToInt32 (value);
			}
			// RELIVE_COUNT is copied as sent, and no limit check happens here.
			if (_Dic_msg.TryGetValue ("RELIVE_COUNT", out value)) {
				rsp.data.RELIVE_COUNT = Convert.ToInt32 (value);
			}    
		}
		return rsp;
	}
}
/// <summary>
/// Wing-upgrade reply; despite the Req prefix it is a response type parsed from the server's JSON.
/// </summary>
public class ReqUpgradeWings : RespBase
{

	public _inline_data data = new _inline_data ();
	public class _inline_data
	{

		public int COUNT_COIN;
		public int COUNT_DIA;
		public long LAST_TIME;
		/// <summary>
		/// WING_CODE and WING_LEVEL come from keys of the same names and stay 0 when absent.
		/// </summary>
		public int WING_CODE;
		public int WING_LEVEL;
		/// <summary>
		/// 任务完成情况
		/// </summary>
		public int MISSION_SUM;
	}
	/// <summary>
	/// 反序列化需要解析的数据
	/// </summary>
	public static new ReqUpgradeWings Deserialize (JsonObject json)
	{
		ReqUpgradeWings rsp = new ReqUpgradeWings ();
		rsp.ParseCode (json);
		object value = null;
		if (json.TryGetValue ("data", out value)) {
			JsonObject _Dic_msg = (JsonObject)value;

			if (_Dic_msg.TryGetValue ("LAST_TIME", out value)) {
				rsp.data.LAST_TIME = Convert.ToInt64 (value);
			}
			if (_Dic_msg.TryGetValue ("COUNT_COIN", out value)) {
				rsp.data.COUNT_COIN = Convert.ToInt32 (value);
			}
			if (_Dic_msg.TryGetValue ("COUNT_DIA", out value)) {
				rsp.data.COUNT_DIA = Convert.ToInt32 (value);
			}
            
			if (_Dic_msg.TryGetValue ("WING_CODE", out value)) {
				rsp.data.WING_CODE = Convert.ToInt32 (value);
			}
			if (_Dic_msg.TryGetValue ("WING_LEVEL", out value)) {
				rsp.data.WING_LEVEL = Convert.ToInt32 (value);
			}

			// MISSION_SUM is read the same way as in the character-upgrade reply.
			if (_Dic_msg.TryGetValue ("MISSION_SUM", out value)) {
				rsp.data.MISSION_SUM = Convert.ToInt32 (value);
			}
		}
		return rsp;
	}
}
