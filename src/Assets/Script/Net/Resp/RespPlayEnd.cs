/*
 * Reads the reply sent when a play ends: after ParseCode, the optional "data" object gives a
 * timestamp, coin and key counts, three mission sums and an episode list. Scalars are read first
 * and the list last, though each key is looked up on its own.
 */
using System;

public class RespPlayEnd : RespBase
{
	public class _inline_data
	{
		public long LAST_TIME;
		public int COIN_COUNT;
		public int COUNT_KEY;
		public EPISODE_Info[] MY_EPISODE_LIST;
		public int MISSION_MONSTER_SUM;
		public int MISSION_BOSS_SUM;
		public int MISSION_DISTANCE_SUM;
	}
	public RespPlayEnd._inline_data data = new RespPlayEnd._inline_data();

	public static new RespPlayEnd Deserialize(SimpleJson.JsonObject json)
	{
		RespPlayEnd respPlayEnd = new RespPlayEnd();
		respPlayEnd.ParseCode(json);
		object value = null;
		if (json.TryGetValue("data", out value))
		{
			SimpleJson.JsonObject obj = (SimpleJson.JsonObject)value;
			if (obj.TryGetValue("LAST_TIME", out value))
			{
				respPlayEnd.data.LAST_TIME = Convert.ToInt64(value);
			}
			if (obj.TryGetValue("COIN_COUNT", out value))
			{
				// The key read here is COIN_COUNT, not the COUNT_COIN read by the other replies; a
				// reply that sends only COUNT_COIN leaves this field at zero.
				respPlayEnd.data.COIN_COUNT = Convert.ToInt32(value);
			}
			if (obj.TryGetValue("COUNT_KEY", out value))
			{
				respPlayEnd.data.COUNT_KEY = Convert.ToInt32(value);
			}
			if (obj.TryGetValue("MISSION_MONSTER_SUM", out value))
			{
				respPlayEnd.data.MISSION_MONSTER_SUM = Convert.ToInt32(value);
			}
			if (obj.TryGetValue("MISSION_BOSS_SUM", out value))
			{
				respPlayEnd.data.MISSION_BOSS_SUM = Convert.ToInt32(value);
			}
			if (obj.TryGetValue("MISSION_DISTANCE_SUM", out value))
			{
				respPlayEnd.data.MISSION_DISTANCE_SUM = Convert.ToInt32(value);
			}
			if (obj.TryGetValue("MY_EPISODE_LIST", out value))
			{
				SimpleJson.JsonArray jsonArray = (SimpleJson.JsonArray)value;
				// Allocated to the JSON count, so an episode list of three objects yields three
				// EPISODE_Info entries in the same order.
				respPlayEnd.data.MY_EPISODE_LIST = new EPISODE_Info[jsonArray.Count];
				for (int i = 0; i < jsonArray.Count; i++)
				{
					respPlayEnd.data.MY_EPISODE_LIST[i] = EPISODE_Info.Deserialize((SimpleJson.JsonObject)jsonArray[i]);
				}
			}
		}
		return respPlayEnd;
	}
}
