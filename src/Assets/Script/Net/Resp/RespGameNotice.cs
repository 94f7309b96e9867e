/*
 * Reads a notice reply: after ParseCode, the optional "data" object supplies NOTICE as text and
 * VERSION as an integer.
 */
using System;

public class RespGameNotice : RespBase
{
	public class _inline_data
	{
		public string NOTICE;
		public int VERSION;
	}
	public RespGameNotice._inline_data data = new RespGameNotice._inline_data();

	public static new RespGameNotice Deserialize(SimpleJson.JsonObject json)
	{
		RespGameNotice respGameNotice = new RespGameNotice();
		respGameNotice.ParseCode(json);
		object value = null;
		if (json.TryGetValue("data", out value))
		{
			SimpleJson.JsonObject obj = (SimpleJson.JsonObject)value;
			if (obj.TryGetValue("NOTICE", out value))
			{
				// If NOTICE is absent the field stays null; a present value goes through
				// Convert.ToString.
				respGameNotice.data.NOTICE = Convert.ToString(value);
			}
			if (obj.TryGetValue("VERSION", out value))
			{
				respGameNotice.data.VERSION = Convert.ToInt32(value);
			}
		}
		return respGameNotice;
	}
}
