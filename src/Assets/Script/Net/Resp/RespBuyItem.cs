/*
 * Reads an item purchase reply: ParseCode handles the top level, then the five keys of the
 * optional "data" object are read one by one, and each missing key leaves its field at zero.
 */
using System;

public class RespBuyItem : RespBase
{
	public class _inline_data
	{
		public int COUNT_COIN;
		public long LAST_TIME;
		public int ITEM_CODE;
		public int ITEM_COUNT;
		public int MISSION_SUM;
	}
	public RespBuyItem._inline_data data = new RespBuyItem._inline_data();

	public static new RespBuyItem Deserialize(SimpleJson.JsonObject json)
	{
		RespBuyItem respBuyItem = new RespBuyItem();
		respBuyItem.ParseCode(json);
		object value = null;
		if (json.TryGetValue("data", out value))
		{
			SimpleJson.JsonObject obj = (SimpleJson.JsonObject)value;
			if (obj.TryGetValue("LAST_TIME", out value))
			{
				respBuyItem.data.LAST_TIME = Convert.ToInt64(value);
			}
			if (obj.TryGetValue("COUNT_COIN", out value))
			{
				// Convert.ToInt32 rounds a fractional JSON number to the nearest integer, with
				// halves going to even, so 2.5 becomes 2 and 3.5 becomes 4.
				respBuyItem.data.COUNT_COIN = Convert.ToInt32(value);
			}
			if (obj.TryGetValue("ITEM_CODE", out value))
			{
				respBuyItem.data.ITEM_CODE = Convert.ToInt32(value);
			}
			if (obj.TryGetValue("ITEM_COUNT", out value))
			{
				respBuyItem.data.ITEM_COUNT = Convert.ToInt32(value);
			}
			if (obj.TryGetValue("MISSION_SUM", out value))
			{
				respBuyItem.data.MISSION_SUM = Convert.ToInt32(value);
			}
		}
		return respBuyItem;
	}
}
