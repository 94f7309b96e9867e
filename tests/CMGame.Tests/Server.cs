/*
 * Helpers that run the local server synchronously for tests. Start wipes device state and attaches
 * the database and network components to a new object. Call hands a request a callback, then pumps
 * the host until that callback fires. The other helpers create a player, top up balances and read
 * fields from a response.
 */
using System;
using BRIVABEX.Model;
using SimpleJson;
using UnityEngine;

namespace CMGame.Tests
{
	// the local server as the game reaches it: NetworkManager in front of CMDatabaseManager, answers a frame later
	public static class Server
	{
		public static void Start()
		{
			GameHost.FreshDevice();
			GameObject go = new GameObject("server");
			go.AddComponent<CMDatabaseManager>();
			go.AddComponent<NetworkManager>();
		}

		public static JsonObject Call(Action<Action<JsonObject>> send)
		{
			JsonObject result = null;
			bool done = false;
			// The callback stores the response and sets the flag that RunUntil polls, so Call
			// returns only after the request has answered.
			send(r => { result = r; done = true; });
			GameHost.RunUntil(() => done);
			return result;
		}

		public static string NewPlayer()
		{
			// Asks for an id with 0 and an empty string; the cast assumes USER_ID comes back as a
			// string.
			return (string)Data(Call(cb => NetworkManager.inst.req_my_id(0, "", cb)))["USER_ID"];
		}

		public static User Player(string userId) { return User.FindById(int.Parse(userId)); }

		/// <summary>
		/// Adds to the current balances, so negative arguments subtract, then saves the user.
		/// </summary>
		public static void Give(string userId, int coins = 0, int diamonds = 0, int keys = 0)
		{
			User user = Player(userId);
			user.Coins += coins; user.Diamonds += diamonds; user.Keys += keys;
			user.Save();
		}

		public static int Code(JsonObject response) { return Convert.ToInt32(response["code"]); }
		/// <summary>
		/// Assumes the response carries a data object; Int reads a numeric field from it.
		/// </summary>
		public static JsonObject Data(JsonObject response) { return (JsonObject)response["data"]; }
		public static int Int(JsonObject response, string key) { return Convert.ToInt32(Data(response)[key]); }
	}
}
