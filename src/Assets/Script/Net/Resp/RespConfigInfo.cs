/*
 * Builds configuration data from a server reply: after ParseCode, the optional "data" object gives
 * a version number and three lists, two of REWARD_Info and one of SHOP_Dia_Info. Each list is read
 * the same way: cast the value to a JSON array, allocate a typed array of that count, and
 * deserialize every element in place.
 */
using System;

public class RespConfigInfo : RespBase
{
	public class _inline_data
	{
		public int VERSION;
		public REWARD_Info[] CONFIG_REWARD_TASK;
		public REWARD_Info[] CONFIG_REWARD_ATTEND;
		public SHOP_Dia_Info[] CONFIG_SHOP_DIA;
	}
	public RespConfigInfo._inline_data data = new RespConfigInfo._inline_data();

	public static new RespConfigInfo Deserialize(SimpleJson.JsonObject json)
	{
		RespConfigInfo respConfigInfo = new RespConfigInfo();
		respConfigInfo.ParseCode(json);
		object value = null;
		if (json.TryGetValue("data", out value))
		{
			SimpleJson.JsonObject obj = (SimpleJson.JsonObject)value;
			if (obj.TryGetValue("VERSION", out value))
			{
				respConfigInfo.data.VERSION = Convert.ToInt32(value);
			}
			if (obj.TryGetValue("CONFIG_REWARD_TASK", out value))
			{
				// A value that is not a JSON array makes this cast throw InvalidCastException,
				// which escapes the whole Deserialize call.
				SimpleJson.JsonArray jsonArray = (SimpleJson.JsonArray)value;
				respConfigInfo.data.CONFIG_REWARD_TASK = new REWARD_Info[jsonArray.Count];
				for (int i = 0; i < jsonArray.Count; i++)
				{
					respConfigInfo.data.CONFIG_REWARD_TASK[i] = REWARD_Info.Deserialize((SimpleJson.JsonObject)jsonArray[i]);
				}
			}
			if (obj.TryGetValue("CONFIG_REWARD_ATTEND", out value))
			{
				// Uses the same REWARD_Info type as the task list but is kept in its own field; an
				// absent key leaves this one null.
				SimpleJson.JsonArray jsonArray2 = (SimpleJson.JsonArray)value;
				respConfigInfo.data.CONFIG_REWARD_ATTEND = new REWARD_Info[jsonArray2.Count];
				for (int j = 0; j < jsonArray2.Count; j++)
				{
					respConfigInfo.data.CONFIG_REWARD_ATTEND[j] = REWARD_Info.Deserialize((SimpleJson.JsonObject)jsonArray2[j]);
				}
			}
			if (obj.TryGetValue("CONFIG_SHOP_DIA", out value))
			{
				SimpleJson.JsonArray jsonArray3 = (SimpleJson.JsonArray)value;
				respConfigInfo.data.CONFIG_SHOP_DIA = new SHOP_Dia_Info[jsonArray3.Count];
				for (int k = 0; k < jsonArray3.Count; k++)
				{
					respConfigInfo.data.CONFIG_SHOP_DIA[k] = SHOP_Dia_Info.Deserialize((SimpleJson.JsonObject)jsonArray3[k]);
				}
			}
		}
		return respConfigInfo;
	}
}
