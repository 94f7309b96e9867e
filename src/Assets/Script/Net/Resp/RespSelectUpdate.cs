/*
 * Reads a reply whose only body value is LAST_TIME, taken from the optional "data" object after
 * ParseCode.
 */
using System;

public class RespSelectUpdate : RespBase
{
	public class _inline_data
	{
		public long LAST_TIME;
	}
	public RespSelectUpdate._inline_data data = new RespSelectUpdate._inline_data();

	public static new RespSelectUpdate Deserialize(SimpleJson.JsonObject json)
	{
		RespSelectUpdate respSelectUpdate = new RespSelectUpdate();
		respSelectUpdate.ParseCode(json);
		object value = null;
		if (json.TryGetValue("data", out value))
		{
			SimpleJson.JsonObject obj = (SimpleJson.JsonObject)value;
			if (obj.TryGetValue("LAST_TIME", out value))
			{
				// Left at zero when the key or the whole "data" object is missing.
				respSelectUpdate.data.LAST_TIME = Convert.ToInt64(value);
			}
		}
		return respSelectUpdate;
	}
}
