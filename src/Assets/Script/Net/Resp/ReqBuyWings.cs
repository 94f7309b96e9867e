/*
 * Reads a wings purchase reply from JSON: after ParseCode, LAST_TIME and COUNT_DIA go through
 * Convert, and each MY_WINGS_LIST element is cast to a JSON object and handed to
 * WINGS_Info.Deserialize.
 */
using System;

public class ReqBuyWings : RespBase
{
	public class _inline_data
	{
		public long LAST_TIME;
		public int COUNT_DIA;
		public WINGS_Info[] MY_WINGS_LIST;
	}
	public ReqBuyWings._inline_data data = new ReqBuyWings._inline_data();

	/// <summary>
	/// Declared static new, so it hides the RespBase method; which one runs depends on the type
	/// named at the call site, not on the object.
	/// </summary>
	public static new ReqBuyWings Deserialize(SimpleJson.JsonObject json)
	{
		ReqBuyWings reqBuyWings = new ReqBuyWings();
		reqBuyWings.ParseCode(json);
		object value = null;
		if (json.TryGetValue("data", out value))
		{
			SimpleJson.JsonObject obj = (SimpleJson.JsonObject)value;
			if (obj.TryGetValue("LAST_TIME", out value))
			{
				reqBuyWings.data.LAST_TIME = Convert.ToInt64(value);
			}
			if (obj.TryGetValue("COUNT_DIA", out value))
			{
				reqBuyWings.data.COUNT_DIA = Convert.ToInt32(value);
			}
			if (obj.TryGetValue("MY_WINGS_LIST", out value))
			{
				SimpleJson.JsonArray jsonArray = (SimpleJson.JsonArray)value;
				reqBuyWings.data.MY_WINGS_LIST = new WINGS_Info[jsonArray.Count];
				for (int i = 0; i < jsonArray.Count; i++)
				{
					reqBuyWings.data.MY_WINGS_LIST[i] = WINGS_Info.Deserialize((SimpleJson.JsonObject)jsonArray[i]);
				}
			}
		}
		return reqBuyWings;
	}
}
