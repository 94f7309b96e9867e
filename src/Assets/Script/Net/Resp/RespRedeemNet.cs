/*
 * Turns the server's reply to a redeem request into a typed object. Deserialize first parses the
 * base code. If a "data" object is present, it then copies four redeem counts, four currency
 * totals, a 64-bit time and up to seven arrays into the eagerly created _inline_data. The three
 * REDEEM_*_LIST arrays are built inline from the small nested entry classes. CHAR_LIST, WAND_LIST,
 * WINGS_LIST and ITEM_LIST are handed element by element to the Deserialize methods of the shared
 * info classes. Each key is optional: an absent scalar stays 0 and an absent list stays null, so
 * readers of the arrays must null-check them.
 */
using System;
using SimpleJson;

public class RespRedeemNet : RespBase {
    /// <summary>
    /// One REDEEM_CHAR_LIST entry: a character code paired with the COUNT_DIA value from the same
    /// JSON entry, not the top-level COUNT_DIA.
    /// </summary>
    public class RedeemCharInfo {
        public int CHAR_CODE;
        public int COUNT_DIA;
    }

    public class RedeemWandInfo {
        public int WAND_CODE;
        public int COUNT_DIA;
    }

    /// <summary>
    /// Like the wand entry but with WING_CLASS as well; each of the three fields is read
    /// independently, so a missing one stays 0.
    /// </summary>
    public class RedeemWingInfo {
        public int WING_CODE;
        public int WING_CLASS;
        public int COUNT_DIA;
    }

    /// <summary>
    /// Payload holder. REDEEM_COUNT_* and COUNT_* come from distinct keys and are filled
    /// independently, so either set can be present without the other. Array fields remain null
    /// until their key appears in the reply.
    /// </summary>
    public class _inline_data {
        public int REDEEM_COUNT_COIN;
        public int REDEEM_COUNT_DIA;
        public int REDEEM_COUNT_KEY;
        public int REDEEM_COUNT_ENERGY;
			
		public int COUNT_COIN;
		public int COUNT_DIA;
		public int COUNT_KEY;
		public int COUNT_ENERGY;

        public long LAST_TIME;

		public RedeemCharInfo[] REDEEM_CHAR_LIST;
        public RedeemWandInfo[] REDEEM_WAND_LIST;
        public RedeemWingInfo[] REDEEM_WINGS_LIST;

        /// <summary>
        /// These arrays hold full records parsed by the shared info classes, while the REDEEM_*
        /// arrays above hold only the code, class and COUNT_DIA fields read here.
        /// </summary>
        public CHAR_Info[] CHAR_LIST;
        public WAND_Info[] WAND_LIST;
        public WINGS_Info[] WINGS_LIST;
        public ITEM_Info[] ITEM_LIST;
    }

	/// <summary>
	/// Created up front so Deserialize can assign fields directly, and so callers get a non-null
	/// data even when the reply has no "data" key.
	/// </summary>
	public _inline_data data = new _inline_data();
	
	public static RespRedeemNet Deserialize(JsonObject json)
	{
		RespRedeemNet resp = new RespRedeemNet();
		// The base fields are parsed before and apart from "data", so a reply without a payload
		// still carries its code.
		resp.ParseCode(json);
		
		// A single scratch slot for the top-level lookups. Each TryGetValue overwrites it, so a
		// value must be consumed before the next lookup runs.
		object value = null;
		
		if (json.TryGetValue("data", out value))
		{
			// The cast throws InvalidCastException if "data" holds anything but an object, such as
			// an array or a JSON null.
			JsonObject json_data = (JsonObject)value;
		    
            // Redeem Count
            if (json_data.TryGetValue("REDEEM_COUNT_COIN", out value))
            {
                // Convert.ToInt32 accepts any numeric JSON value. A JSON null gives 0, a fraction
                // such as 2.5 rounds to the even neighbour 2, and a value above int.MaxValue
                // throws OverflowException.
                resp.data.REDEEM_COUNT_COIN = Convert.ToInt32(value);
            }
            if (json_data.TryGetValue("REDEEM_COUNT_DIA", out value))
            {
                resp.data.REDEEM_COUNT_DIA = Convert.ToInt32(value);
            }
            if (json_data.TryGetValue("REDEEM_COUNT_KEY", out value))
            {
                resp.data.REDEEM_COUNT_KEY = Convert.ToInt32(value);
            }
            if (json_data.TryGetValue("REDEEM_COUNT_ENERGY", out value))
            {
                resp.data.REDEEM_COUNT_ENERGY = Convert.ToInt32(value);
            }

            // Currency
            if (json_data.TryGetValue("COUNT_COIN", out value))
            {
                resp.data.COUNT_COIN = Convert.ToInt32(value);
            }
            if (json_data.TryGetValue("COUNT_DIA", out value))
            {
                resp.data.COUNT_DIA = Convert.ToInt32(value);
            }
            if (json_data.TryGetValue("COUNT_KEY", out value))
            {
                resp.data.COUNT_KEY = Convert.ToInt32(value);
            }
            if (json_data.TryGetValue("COUNT_ENERGY", out value))
            {
                resp.data.COUNT_ENERGY = Convert.ToInt32(value);
            }

            // Server Time
            if (json_data.TryGetValue("LAST_TIME", out value))
            {
                // Read as a 64-bit value, so numbers beyond the int range fit; ToInt32 here would
                // overflow on them.
                resp.data.LAST_TIME = Convert.ToInt64(value);
            }

            // Redeem Chars
            if (json_data.TryGetValue("REDEEM_CHAR_LIST", out value))
			{
				// The array is sized to the JSON count so indices match one to one. An empty JSON
				// array yields a zero-length array, not null.
				JsonArray json_inventory = (JsonArray)value;
				resp.data.REDEEM_CHAR_LIST = new RedeemCharInfo[json_inventory.Count];
				for (int i=0;i<json_inventory.Count;i++)
				{
					RedeemCharInfo inv = new RedeemCharInfo();
					
					JsonObject json_inv = (JsonObject)json_inventory[i];
                    // A separate scratch variable for entry fields, so entry lookups never touch
                    // the outer value.
                    object inv_val = null;
                    if (json_inv.TryGetValue("CHAR_CODE", out inv_val))
					{
						// A missing CHAR_CODE leaves 0, but the entry is still stored, so
						// positions stay aligned with the JSON array.
						inv.CHAR_CODE = Convert.ToInt32(inv_val);
					}
                    if (json_inv.TryGetValue("COUNT_DIA", out inv_val))
                    {
                        inv.COUNT_DIA = Convert.ToInt32(inv_val);
                    }
					resp.data.REDEEM_CHAR_LIST[i] = inv;
				}
			}

            // Chars
            if (json_data.TryGetValue("CHAR_LIST", out value))
            {
                JsonArray json_inventory = (JsonArray)value;
                resp.data.CHAR_LIST = new CHAR_Info[json_inventory.Count];
                for (int i = 0; i < json_inventory.Count; i++)
                {
                    // Each element must be a JSON object or the cast throws. Key names for these
                    // records are defined in CHAR_Info.Deserialize, not here.
                    resp.data.CHAR_LIST[i] = CHAR_Info.Deserialize((JsonObject)json_inventory[i]);
                }
            }

            // Redeem Wand
            if (json_data.TryGetValue("REDEEM_WAND_LIST", out value))
            {
                JsonArray json_inventory = (JsonArray)value;
                resp.data.REDEEM_WAND_LIST = new RedeemWandInfo[json_inventory.Count];
                for (int i = 0; i < json_inventory.Count; i++)
                {
                    RedeemWandInfo inv = new RedeemWandInfo();

                    JsonObject json_inv = (JsonObject)json_inventory[i];
                    object inv_val = null;
                    if (json_inv.TryGetValue("WAND_CODE", out inv_val))
                    {
                        inv.WAND_CODE = Convert.ToInt32(inv_val);
                    }
                    if (json_inv.TryGetValue("COUNT_DIA", out inv_val))
                    {
                        inv.COUNT_DIA = Convert.ToInt32(inv_val);
                    }

                    // Stored even when neither key was found, giving an entry with both fields 0.
                    resp.data.REDEEM_WAND_LIST[i] = inv;
                }
            }

            // Wands
            if (json_data.TryGetValue("WAND_LIST", out value))
            {
                JsonArray json_inventory = (JsonArray)value;
                resp.data.WAND_LIST = new WAND_Info[json_inventory.Count];
                for (int i = 0; i < json_inventory.Count; i++)
                {
                    resp.data.WAND_LIST[i] = WAND_Info.Deserialize((JsonObject)json_inventory[i]);
                }
            }

            // Redeem Wings
            if (json_data.TryGetValue("REDEEM_WINGS_LIST", out value))
            {
                JsonArray json_inventory = (JsonArray)value;
                // Same pattern as the character list, with a third key, WING_CLASS, read per
                // entry.
                resp.data.REDEEM_WINGS_LIST = new RedeemWingInfo[json_inventory.Count];
                for (int i = 0; i < json_inventory.Count; i++)
                {
                    RedeemWingInfo inv = new RedeemWingInfo();

                    JsonObject json_inv = (JsonObject)json_inventory[i];
                    object inv_val = null;
                    if (json_inv.TryGetValue("WING_CODE", out inv_val))
                    {
                        inv.WING_CODE = Convert.ToInt32(inv_val);
                    }
                    if (json_inv.TryGetValue("WING_CLASS", out inv_val))
                    {
                        inv.WING_CLASS = Convert.ToInt32(inv_val);
                    }
                    if (json_inv.TryGetValue("COUNT_DIA", out inv_val))
                    {
                        inv.COUNT_DIA = Convert.ToInt32(inv_val);
                    }
                    resp.data.REDEEM_WINGS_LIST[i] = inv;
                }
            }

            // Wings
            if (json_data.TryGetValue("WINGS_LIST", out value))
            {
                JsonArray json_inventory = (JsonArray)value;
                resp.data.WINGS_LIST = new WINGS_Info[json_inventory.Count];
                for (int i = 0; i < json_inventory.Count; i++)
                {
                    resp.data.WINGS_LIST[i] = WINGS_Info.Deserialize((JsonObject)json_inventory[i]);
                }
            }

            // Items
            if (json_data.TryGetValue("ITEM_LIST", out value))
            {
                JsonArray json_inventory = (JsonArray)value;
                resp.data.ITEM_LIST = new ITEM_Info[json_inventory.Count];
                for (int i = 0; i < json_inventory.Count; i++)
                {
                    resp.data.ITEM_LIST[i] = ITEM_Info.Deserialize((JsonObject)json_inventory[i]);
                }
            }
        }
		
		// Returned in every case, even when "data" was missing, so callers check the base code
		// before trusting data.
		return resp;
	}
}
