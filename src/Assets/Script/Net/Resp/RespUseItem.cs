/*
 * Reads an item use reply with the same five fields and keys as RespBuyItem: ParseCode first, then
 * each key of the optional "data" object is converted on its own.
 */
using System;

public class RespUseItem : RespBase
{
	public class _inline_data
	{
		public int COUNT_COIN;
		public long LAST_TIME;
		public int ITEM_CODE;
		/// <summary>
		/// Convert.ToInt32 throws OverflowException when the JSON number lies outside the int
		/// range, so one out-of-range count stops the whole parse.
		/// </summary>
		public int ITEM_COUNT;
		public int MISSION_SUM;
	}
	public RespUseItem._inline_data data = new RespUseItem._inline_data();

	public static new RespUseItem Deserialize(SimpleJson.JsonObject json)
	{
		RespUseItem respUseItem = new RespUseItem();
		respUseItem.ParseCode(json);
		object value = null;
		if (json.TryGetValue("data", out value))
		{
			SimpleJson.JsonObject obj = (SimpleJson.JsonObject)value;
			if (obj.TryGetValue("LAST_TIME", out value))
			{
				respUseItem.data.LAST_TIME = Convert.ToInt64(value);
			}
			if (obj.TryGetValue("COUNT_COIN", out value))
			{
				respUseItem.data.COUNT_COIN = Convert.ToInt32(value);
			}
			if (obj.TryGetValue("ITEM_CODE", out value))
			{
				respUseItem.data.ITEM_CODE = Convert.ToInt32(value);
			}
			if (obj.TryGetValue("ITEM_COUNT", out value))
			{
				respUseItem.data.ITEM_COUNT = Convert.ToInt32(value);
			}
			if (obj.TryGetValue("MISSION_SUM", out value))
			{
				respUseItem.data.MISSION_SUM = Convert.ToInt32(value);
			}
		}
		return respUseItem;
	}
}
