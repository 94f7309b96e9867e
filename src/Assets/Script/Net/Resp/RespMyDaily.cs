/*
 * Reads a player's daily counters from a reply: ParseCode first, then seven integer keys from the
 * optional "data" object, each converted by Convert.ToInt32 and left at zero when absent.
 */
using System;

public class RespMyDaily : RespBase
{
	public class _inline_data
	{
		public int LOGIN_COUNTER;
		public int ENERGY_TAKE_COUNT;
		public int ENERGY_SEND_COUNT;
		public int TASK_DAILY_1;
		public int TASK_DAILY_2;
		public int TASK_DAILY_3;
		/// <summary>
		/// Stored as an int, not a bool; the server's number passes through unchanged.
		/// </summary>
		public int IS_ATTEND;
	}
	public RespMyDaily._inline_data data = new RespMyDaily._inline_data();

	public static new RespMyDaily Deserialize(SimpleJson.JsonObject json)
	{
		RespMyDaily respMyDaily = new RespMyDaily();
		respMyDaily.ParseCode(json);
		object value = null;
		// Without a "data" key all seven fields keep zero, so a caller cannot tell a missing body
		// from real zero counts.
		if (json.TryGetValue("data", out value))
		{
			SimpleJson.JsonObject obj = (SimpleJson.JsonObject)value;
			if (obj.TryGetValue("LOGIN_COUNTER", out value))
			{
				respMyDaily.data.LOGIN_COUNTER = Convert.ToInt32(value);
			}
			if (obj.TryGetValue("ENERGY_TAKE_COUNT", out value))
			{
				respMyDaily.data.ENERGY_TAKE_COUNT = Convert.ToInt32(value);
			}
			if (obj.TryGetValue("ENERGY_SEND_COUNT", out value))
			{
				respMyDaily.data.ENERGY_SEND_COUNT = Convert.ToInt32(value);
			}
			if (obj.TryGetValue("TASK_DAILY_1", out value))
			{
				respMyDaily.data.TASK_DAILY_1 = Convert.ToInt32(value);
			}
			if (obj.TryGetValue("TASK_DAILY_2", out value))
			{
				respMyDaily.data.TASK_DAILY_2 = Convert.ToInt32(value);
			}
			if (obj.TryGetValue("TASK_DAILY_3", out value))
			{
				respMyDaily.data.TASK_DAILY_3 = Convert.ToInt32(value);
			}
			if (obj.TryGetValue("IS_ATTEND", out value))
			{
				respMyDaily.data.IS_ATTEND = Convert.ToInt32(value);
			}
		}
		return respMyDaily;
	}
}
