/*
 * Drives network requests and JSON response parsing from a MonoBehaviour, logging each outcome.
 * Each test method sends one or two requests through NetworkManager.inst with a callback. The
 * callback logs the returned JsonObject and in some cases deserializes it into a response type.
 * CheckResult reduces a response to "success" or "error" using its code field. test_decode builds
 * a JsonObject by hand and deserializes it inside a try block, so any exception is only logged.
 */
using System;
using UnityEngine;
using SimpleJson;


public class FriendList
{
	public int code;
	public string codemsg;
	public Friend [] FRIENDS_KEY_LIST;
}

public class Friend
{
	public string USER_ID;
}

public class JsonTest : MonoBehaviour {

	/// <summary>
	/// Verbatim string in which doubled quotes stand for single quotes: a code, a message and a
	/// two-entry array of USER_ID objects, shaped like the fields of FriendList and Friend.
	/// </summary>
	public const string testData = @"{""code"":200,""codemsg"":""xxx"",""FRIENDS_KEY_LIST"":[{""USER_ID"":""12345656""},{""USER_ID"":""12345656""}] }";
	/// <summary>
	/// Same quoting rule; the reply nests a data object holding one numeric LAST_TIME field.
	/// </summary>
	public const string test12_RespRewardTask = @"{""code"":200,""codemsg"":""success"",""data"":{""LAST_TIME"":123213}}";

	public void test_decode()
	{	
		try
		{
			JsonObject result = new JsonObject();
			// The object carries codemsg but no code field, so Deserialize sees a partial
			// response; any exception it raises is caught below and only its message is logged.
			result["codemsg"]="success";
			
			RespBase req0 = RespBase.Deserialize(result);
			
		}catch(Exception e)
		{
			Debug.Log(e.Message);
		}
	}


	public void test01_req_my_id()
	{
		NetworkManager.inst.req_my_id(1, "112123231312212321", delegate(SimpleJson.JsonObject result) {
			Debug.Log("test01_req_my_id:"+result.ToString());
			ReqMyId req0 = ReqMyId.Deserialize(result);
		});

		// Second request with 7 as the first argument; its callback only logs the raw result and
		// does not deserialize it.
		NetworkManager.inst.req_my_id(7, "112123231312212321", delegate(SimpleJson.JsonObject result) {
			Debug.Log("test01_req_my_id:"+result.ToString());
		});
	}

	public void test04_send_my_reset()
	{
		NetworkManager.inst.send_my_reset("1000001", "myname", 2, delegate(SimpleJson.JsonObject result) {
			Debug.Log("send_my_reset:"+CheckResult(result) );
			RespBase req0 = RespBase.Deserialize(result);
		});
	}

	public void test05_send_my_invite()
	{
		string from_userid= "1000004";
		NetworkManager.inst.send_my_invite("1000001", from_userid, delegate(SimpleJson.JsonObject result) {
			Debug.Log("send_my_invite:"+CheckResult(result));
			RespBase req0 = RespBase.Deserialize(result);
		});
	}


	public void test06_send_my_answer()
	{
		NetworkManager.inst.send_my_answer("1000004", "1000001", 1, delegate(SimpleJson.JsonObject result) {
			Debug.Log("send_my_answer:"+CheckResult(result));
		});
	}

	
	public void test10_send_energy_to_friend()
	{
		// The mission id for the energy task type is read from player data before sending, so
		// player data must already be loaded.
		int missionid = CMApp.playerData.m_MyPlayerMissionInfos.GetMssionID(CMConfigInfo.TASK_TYPE.ENGERY);
		NetworkManager.inst.send_energy_to_friend("1000001", "1000004", missionid, delegate(SimpleJson.JsonObject result) {
			Debug.Log("send_energy_to_friend:"+CheckResult(result));
		});

	}
	


	public void test07_req_my_notify()
	{
		NetworkManager.inst.req_my_notify("1000004", delegate(SimpleJson.JsonObject result) {
			RespMyNotify req0 = RespMyNotify.Deserialize(result);
			Debug.Log("req_my_notify:"+CheckResult(result));
		});
	}


	// Use this for initialization
	public void Start () {
	
	}
	
	static Action<JsonObject> fa = null;
	static Action<JsonObject> fb = null;

	protected string CheckResult(JsonObject result)
	{
		if(result != null )
		{
			// The code is converted from its string form, so a numeric 200 and the text "200" both
			// count as success; text that is not an integer makes Convert.ToInt32 throw.
			if(result.ContainsKey("code") && System.Convert.ToInt32(result["code"].ToString())==200){
				return "success";
			}
		}
		// Reached for a null result, a missing code field or any code other than 200.
		return "error";
	}
}
