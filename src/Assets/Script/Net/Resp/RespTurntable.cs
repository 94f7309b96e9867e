/*
 * Reads a turntable reply: after ParseCode, the optional "data" object gives RESULT, four currency
 * counts, an item code and count, a timestamp and a mission sum, all as ints except LAST_TIME.
 */
using System;

public class RespTurntable : RespBase
{
	public class _inline_data
	{
		/// <summary>
		/// Kept as the raw integer from the server; no mapping is applied here.
		/// </summary>
		public int RESULT;
		public int COUNT_KEY;
		public int COUNT_COIN;
		public int COUNT_DIA;
		public int COUNT_ENERGY;
		public int ITEM_CODE;
		public int ITEM_COUNT;
		public long LAST_TIME;
		public int MISSION_SUM;
	}
	public RespTurntable._inline_data data = new RespTurntable._inline_data();

	public static new RespTurntable Deserialize(SimpleJson.JsonObject json)
	{
		RespTurntable respTurntable = new RespTurntable();
		respTurntable.ParseCode(json);
		object value = null;
		// An absent "data" object leaves all nine fields at zero, so a COUNT_KEY of 0 may mean
		// either no keys or no body.
		if (json.TryGetValue("data", out value))
		{
			SimpleJson.JsonObject obj = (SimpleJson.JsonObject)value;
			if (obj.TryGetValue("RESULT", out value))
			{
				respTurntable.data.RESULT = Convert.ToInt32(value);
			}
			if (obj.TryGetValue("COUNT_KEY", out value))
			{
				respTurntable.data.COUNT_KEY = Convert.ToInt32(value);
			}
			if (obj.TryGetValue("COUNT_COIN", out value))
			{
				respTurntable.data.COUNT_COIN = Convert.ToInt32(value);
			}
			if (obj.TryGetValue("COUNT_DIA", out value))
			{
				respTurntable.data.COUNT_DIA = Convert.ToInt32(value);
			}
			if (obj.TryGetValue("COUNT_ENERGY", out value))
			{
				respTurntable.data.COUNT_ENERGY = Convert.ToInt32(value);
			}
			if (obj.TryGetValue("ITEM_CODE", out value))
			{
				respTurntable.data.ITEM_CODE = Convert.ToInt32(value);
			}
			if (obj.TryGetValue("ITEM_COUNT", out value))
			{
				respTurntable.data.ITEM_COUNT = Convert.ToInt32(value);
			}
			if (obj.TryGetValue("LAST_TIME", out value))
			{
				// The only 64-bit field; a JSON number such as 1.5E12 would overflow
				// Convert.ToInt32 but fits Convert.ToInt64.
				respTurntable.data.LAST_TIME = Convert.ToInt64(value);
			}
			if (obj.TryGetValue("MISSION_SUM", out value))
			{
				respTurntable.data.MISSION_SUM = Convert.ToInt32(value);
			}
		}
		return respTurntable;
	}
}
