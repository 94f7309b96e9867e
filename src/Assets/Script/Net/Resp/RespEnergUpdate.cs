/*
 * Reads an energy update reply: ParseCode first, then COUNT_ENERGY and LAST_TIME from the optional
 * "data" object, each only when its key is present.
 */
using System;

public class RespEnergUpdate : RespBase
{
	public class _inline_data
	{
		public int COUNT_ENERGY;
		public long LAST_TIME;
	}
	public RespEnergUpdate._inline_data data = new RespEnergUpdate._inline_data();

	public static new RespEnergUpdate Deserialize(SimpleJson.JsonObject json)
	{
		RespEnergUpdate respEnergUpdate = new RespEnergUpdate();
		respEnergUpdate.ParseCode(json);
		// One shared slot receives every lookup; each TryGetValue overwrites it, and it is only
		// read after a successful lookup.
		object value = null;
		if (json.TryGetValue("data", out value))
		{
			SimpleJson.JsonObject obj = (SimpleJson.JsonObject)value;
			if (obj.TryGetValue("COUNT_ENERGY", out value))
			{
				respEnergUpdate.data.COUNT_ENERGY = Convert.ToInt32(value);
			}
			if (obj.TryGetValue("LAST_TIME", out value))
			{
				respEnergUpdate.data.LAST_TIME = Convert.ToInt64(value);
			}
		}
		return respEnergUpdate;
	}
}
