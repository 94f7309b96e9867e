/*
 * Reads the reply sent when a play starts: after ParseCode, the optional "data" object gives an
 * episode key, a relive count, energy state with two 64-bit time values, an item list and two
 * mission sums. The item list is read between the scalars, and each key is checked on its own.
 */
using System;

public class RespPlayStart : RespBase
{
	public class _inline_data
	{
		/// <summary>
		/// Held as a long and read with Convert.ToInt64, so values above the int range are kept.
		/// </summary>
		public long EPISODE_RKEY;
		public int RELIVE_COUNT;
		public int COUNT_ENERGY;
		public long LAST_TIME;
		public long ENERGY_RUN_TIME;
		public ITEM_Info[] MY_ITEM_LIST;
		public int MISSION_WARP_SUM;
		public int MISSION_TELEPORT_SUM;
	}
	public RespPlayStart._inline_data data = new RespPlayStart._inline_data();

	public static new RespPlayStart Deserialize(SimpleJson.JsonObject json)
	{
		RespPlayStart respPlayStart = new RespPlayStart();
		respPlayStart.ParseCode(json);
		object value = null;
		if (json.TryGetValue("data", out value))
		{
			SimpleJson.JsonObject obj = (SimpleJson.JsonObject)value;
			if (obj.TryGetValue("EPISODE_RKEY", out value))
			{
				respPlayStart.data.EPISODE_RKEY = Convert.ToInt64(value);
			}
			if (obj.TryGetValue("RELIVE_COUNT", out value))
			{
				respPlayStart.data.RELIVE_COUNT = Convert.ToInt32(value);
			}
			if (obj.TryGetValue("COUNT_ENERGY", out value))
			{
				respPlayStart.data.COUNT_ENERGY = Convert.ToInt32(value);
			}
			if (obj.TryGetValue("LAST_TIME", out value))
			{
				respPlayStart.data.LAST_TIME = Convert.ToInt64(value);
			}
			if (obj.TryGetValue("ENERGY_RUN_TIME", out value))
			{
				respPlayStart.data.ENERGY_RUN_TIME = Convert.ToInt64(value);
			}
			if (obj.TryGetValue("MY_ITEM_LIST", out value))
			{
				SimpleJson.JsonArray jsonArray = (SimpleJson.JsonArray)value;
				// The item array length equals the JSON count; a missing MY_ITEM_LIST leaves it
				// null rather than empty.
				respPlayStart.data.MY_ITEM_LIST = new ITEM_Info[jsonArray.Count];
				for (int i = 0; i < jsonArray.Count; i++)
				{
					respPlayStart.data.MY_ITEM_LIST[i] = ITEM_Info.Deserialize((SimpleJson.JsonObject)jsonArray[i]);
				}
			}
			// These two sums are read after the list, but order has no effect because each lookup
			// stands alone.
			if (obj.TryGetValue("MISSION_WARP_SUM", out value))
			{
				respPlayStart.data.MISSION_WARP_SUM = Convert.ToInt32(value);
			}
			if (obj.TryGetValue("MISSION_TELEPORT_SUM", out value))
			{
				respPlayStart.data.MISSION_TELEPORT_SUM = Convert.ToInt32(value);
			}
		}
		return respPlayStart;
	}
}
