/*
 * Parses the reply to a wing slot unlock. After the base code, it reads LAST_TIME as a 64-bit
 * value and COUNT_DIA and the slot id as ints from "data". Each stays 0 when its key is missing.
 */
using System;
using SimpleJson;

public class RespUnlockWingSlot : RespBase {
    public class _inline_data {
		public long LAST_TIME;
        public int COUNT_DIA;
        /// <summary>
        /// Filled from the JSON key "SLOT_ID" at the matching read below. The field name and the
        /// key are spelled differently, so search for both when tracing the slot id.
        /// </summary>
        public int SLOAT_ID;
	}

	public _inline_data data = new _inline_data();
	
	public static RespUnlockWingSlot Deserialize(JsonObject json)
	{
        RespUnlockWingSlot resp = new RespUnlockWingSlot();
		resp.ParseCode(json);
		
		object value = null;
		
		if (json.TryGetValue("data", out value))
		{
			JsonObject json_data = (JsonObject)value;

            if (json_data.TryGetValue("LAST_TIME", out value))
            {
                resp.data.LAST_TIME = Convert.ToInt64(value);
            }

            if (json_data.TryGetValue("COUNT_DIA", out value))
            {
                resp.data.COUNT_DIA = Convert.ToInt32(value);
            }

            if (json_data.TryGetValue("SLOT_ID", out value))
            {
                resp.data.SLOAT_ID = Convert.ToInt32(value);
            }
        }
		
		return resp;
	}
}
