/*
 * Reads a short user profile: after ParseCode, the optional "data" object gives two text fields
 * and an integer head id.
 */
using System;

public class RespUserSimple : RespBase
{
	public class _inline_data
	{
		public string USER_ID;
		public string USER_NICKER;
		public int USER_HEAD_ID;
	}
	public RespUserSimple._inline_data data = new RespUserSimple._inline_data();

	public static new RespUserSimple Deserialize(SimpleJson.JsonObject json)
	{
		RespUserSimple respUserSimple = new RespUserSimple();
		respUserSimple.ParseCode(json);
		object value = null;
		if (json.TryGetValue("data", out value))
		{
			SimpleJson.JsonObject obj = (SimpleJson.JsonObject)value;
			if (obj.TryGetValue("USER_ID", out value))
			{
				// Text fields go through Convert.ToString, so an id sent as a JSON number still
				// ends up in its string form.
				respUserSimple.data.USER_ID = Convert.ToString(value);
			}
			if (obj.TryGetValue("USER_NICKER", out value))
			{
				respUserSimple.data.USER_NICKER = Convert.ToString(value);
			}
			if (obj.TryGetValue("USER_HEAD_ID", out value))
			{
				respUserSimple.data.USER_HEAD_ID = Convert.ToInt32(value);
			}
		}
		return respUserSimple;
	}
}
