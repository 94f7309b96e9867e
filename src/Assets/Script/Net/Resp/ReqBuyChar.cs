/*
 * Builds a ReqBuyChar from a server JSON reply: ParseCode is called on the whole object first,
 * then an optional "data" object fills the diamond count, the timestamp and the character list,
 * each converted from its JSON value.
 */
using System;

public class ReqBuyChar : RespBase
{
	public class _inline_data
	{
		public int COUNT_DIA;
		public long LAST_TIME;
		public CHAR_Info[] MY_CHAR_LIST;
	}
	public ReqBuyChar._inline_data data = new ReqBuyChar._inline_data();

	public static new ReqBuyChar Deserialize(SimpleJson.JsonObject json)
	{
		ReqBuyChar reqBuyChar = new ReqBuyChar();
		reqBuyChar.ParseCode(json);
		object value = null;
		if (json.TryGetValue("data", out value))
		{
			SimpleJson.JsonObject obj = (SimpleJson.JsonObject)value;
			if (obj.TryGetValue("LAST_TIME", out value))
			{
				reqBuyChar.data.LAST_TIME = Convert.ToInt64(value);
			}
			if (obj.TryGetValue("COUNT_DIA", out value))
			{
				reqBuyChar.data.COUNT_DIA = Convert.ToInt32(value);
			}
			if (obj.TryGetValue("MY_CHAR_LIST", out value))
			{
				SimpleJson.JsonArray jsonArray = (SimpleJson.JsonArray)value;
				// The array is sized to the JSON count, so an empty JSON list gives a zero-length
				// array, while a missing key leaves the field null.
				reqBuyChar.data.MY_CHAR_LIST = new CHAR_Info[jsonArray.Count];
				for (int i = 0; i < jsonArray.Count; i++)
				{
					reqBuyChar.data.MY_CHAR_LIST[i] = CHAR_Info.Deserialize((SimpleJson.JsonObject)jsonArray[i]);
				}
			}
		}
		return reqBuyChar;
	}
}
