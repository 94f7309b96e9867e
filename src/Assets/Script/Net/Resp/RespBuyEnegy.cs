/*
 * Converts an energy purchase reply into typed fields: ParseCode first, then LAST_TIME as a 64-bit
 * value and COUNT_DIA and COUNT_ENERGY as 32-bit values from the optional "data" object.
 */
using System;

public class RespBuyEnegy : RespBase
{
	public class _inline_data
	{
		public int COUNT_DIA;
		public int COUNT_ENERGY;
		public long LAST_TIME;
	}
	public RespBuyEnegy._inline_data data = new RespBuyEnegy._inline_data();

	public static new RespBuyEnegy Deserialize(SimpleJson.JsonObject json)
	{
		RespBuyEnegy respBuyEnegy = new RespBuyEnegy();
		respBuyEnegy.ParseCode(json);
		object value = null;
		if (json.TryGetValue("data", out value))
		{
			SimpleJson.JsonObject obj = (SimpleJson.JsonObject)value;
			if (obj.TryGetValue("LAST_TIME", out value))
			{
				// A JSON number outside the long range makes Convert.ToInt64 throw an
				// OverflowException.
				respBuyEnegy.data.LAST_TIME = Convert.ToInt64(value);
			}
			if (obj.TryGetValue("COUNT_DIA", out value))
			{
				respBuyEnegy.data.COUNT_DIA = Convert.ToInt32(value);
			}
			if (obj.TryGetValue("COUNT_ENERGY", out value))
			{
				respBuyEnegy.data.COUNT_ENERGY = Convert.ToInt32(value);
			}
		}
		return respBuyEnegy;
	}
}
