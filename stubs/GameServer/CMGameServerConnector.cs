// Stand-in for the game's remote server (the connector that the game reaches for the requests its
// local SQLite server has no route for). Not rebuilt: it answers on this machine, a frame later, from
// what it has here: the timestamp from this machine's clock; friends are not kept here, so the friend
// gifts, invites and answers get "no such friend" (312).
using System;
using SimpleJson;
using UnityEngine;

public static class CMGameServerConnector
{
	public static void Request(string url, JsonObject msg, Action<JsonObject> callback)
	{
		JsonObject response = new JsonObject();
		if (url.EndsWith(".req_timestamp"))
		{
			JsonObject data = new JsonObject();
			data["TIMESTAMP"] = (long)(DateTime.Now - new DateTime(1970, 1, 1)).TotalMilliseconds;
			response["code"] = 200;
			response["codemsg"] = "success";
			response["data"] = data;
		}
		else
		{
			response["code"] = 312;
			response["codemsg"] = "";
		}
		new GameObject("CMGameServerConnector").AddComponent<Answer>().Set(callback, response);
	}

	class Answer : MonoBehaviour
	{
		Action<JsonObject> m_Callback;
		JsonObject m_Response;
		internal void Set(Action<JsonObject> callback, JsonObject response) { m_Callback = callback; m_Response = response; }
		void Update()
		{
			Destroy(gameObject);
			if (m_Callback != null) m_Callback(m_Response);
		}
	}
}
