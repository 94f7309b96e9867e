/*
 * Builds a ReqBuyWand from a server JSON reply: ParseCode runs on the whole object, then each key
 * found inside "data" overwrites its default, and any key that is absent stays at 0 or null.
 */
using System;

public class ReqBuyWand : RespBase
{
	public class _inline_data
	{
		public long LAST_TIME;
		public int COUNT_DIA;
		public WAND_Info[] MY_WAND_LIST;
	}
	/// <summary>
	/// Created up front so callers can read data even when the reply has no "data" object.
	/// </summary>
	public ReqBuyWand._inline_data data = new ReqBuyWand._inline_data();

	public static new ReqBuyWand Deserialize(SimpleJson.JsonObject json)
	{
		ReqBuyWand reqBuyWand = new ReqBuyWand();
		reqBuyWand.ParseCode(json);
		object value = null;
		if (json.TryGetValue("data", out value))
		{
			SimpleJson.JsonObject obj = (SimpleJson.JsonObject)value;
			if (obj.TryGetValue("LAST_TIME", out value))
			{
				reqBuyWand.data.LAST_TIME = Convert.ToInt64(value);
			}
			if (obj.TryGetValue("COUNT_DIA", out value))
			{
				reqBuyWand.data.COUNT_DIA = Convert.ToInt32(value);
			}
			if (obj.TryGetValue("MY_WAND_LIST", out value))
			{
				SimpleJson.JsonArray jsonArray = (SimpleJson.JsonArray)value;
				reqBuyWand.data.MY_WAND_LIST = new WAND_Info[jsonArray.Count];
				for (int i = 0; i < jsonArray.Count; i++)
				{
					reqBuyWand.data.MY_WAND_LIST[i] = WAND_Info.Deserialize((SimpleJson.JsonObject)jsonArray[i]);
				}
			}
		}
		return reqBuyWand;
	}
}
