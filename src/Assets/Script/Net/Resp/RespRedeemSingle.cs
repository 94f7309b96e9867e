/*
 * Parses the reply to a single redeem. It parses the base code, logs the raw JSON, then reads four
 * currency totals and four reward lists out of "data". Unlike RespRedeemNet, the lists use local
 * entry classes keyed by CODE, plus CLASS for wings and COUNT for items, rather than the shared
 * info classes. The currency fields start at -1 rather than 0, so a key the server did not send
 * can be told apart from a sent 0. One scratch variable, value, serves every lookup, including
 * those inside the loops.
 */
using System;
using SimpleJson;
using UnityEngine;

public class RespRedeemSingle : RespBase {
    /// <summary>
    /// Wing entry: CODE and CLASS come from the entry's own keys and each stays 0 if absent.
    /// </summary>
    public class RedeemSingleWingInfo {
        public int CODE;
        public int CLASS;
    }

    public class RedeemSingleWandInfo {
        public int CODE;
    }

    public class RedeemSingleCharInfo {
        public int CODE;
    }

    /// <summary>
    /// Item entry: COUNT is the per-item amount from the entry's COUNT key. A missing key leaves 0,
    /// so an entry can exist with a zero amount.
    /// </summary>
    public class RedeemSingleItemInfo {
        public int CODE;
        public int COUNT;
    }

    public class _inline_data {
        /// <summary>
        /// The -1 start survives when a key is missing. For example, a reply whose data holds only
        /// COUNT_DIA 50 leaves COUNT_COIN, COUNT_KEY and COUNT_ENERGY at -1.
        /// </summary>
        public int COUNT_DIA = -1;
		public int COUNT_COIN = -1;
		public int COUNT_KEY = -1;
        public int COUNT_ENERGY = -1;

		/// <summary>
		/// Each list stays null when its key is absent, and becomes zero-length when the key holds
		/// an empty array.
		/// </summary>
		public RedeemSingleCharInfo[] CHAR_LIST;
		public RedeemSingleWandInfo[] WAND_LIST;
		public RedeemSingleWingInfo[] WINGS_LIST;
		public RedeemSingleItemInfo[] ITEM_LIST;
	}

	public _inline_data data = new _inline_data();
	
	public static RespRedeemSingle Deserialize(JsonObject json)
	{
		RespRedeemSingle resp = new RespRedeemSingle();
		resp.ParseCode(json);
		
		object value = null;

        // Writes the whole reply to the Unity console before any parsing, so the raw payload is
        // logged even if a cast below throws.
        Debug.Log(json);

        if (json.TryGetValue("data", out value))
		{
			JsonObject json_data = (JsonObject)value;
		    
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

            // Chars
            if (json_data.TryGetValue("CHAR_LIST", out value))
			{
				JsonArray json_inventory = (JsonArray)value;
				resp.data.CHAR_LIST = new RedeemSingleCharInfo[json_inventory.Count];
				for (int i=0;i<json_inventory.Count;i++)
				{
					RedeemSingleCharInfo inv = new RedeemSingleCharInfo();
					
					JsonObject json_inv = (JsonObject)json_inventory[i];
					// This overwrites the shared value, which still held the list. It works
					// because json_inventory already references the array, but any code added
					// after the loop sees the last entry field in value, not the list.
					if (json_inv.TryGetValue("CODE", out value))
					{
						inv.CODE = Convert.ToInt32(value);
					}
					
					resp.data.CHAR_LIST[i] = inv;
				}
			}

            // Wand
            if (json_data.TryGetValue("WAND_LIST", out value))
            {
                JsonArray json_inventory = (JsonArray)value;
                resp.data.WAND_LIST = new RedeemSingleWandInfo[json_inventory.Count];
                for (int i = 0; i < json_inventory.Count; i++)
                {
                    RedeemSingleWandInfo inv = new RedeemSingleWandInfo();

                    JsonObject json_inv = (JsonObject)json_inventory[i];
                    if (json_inv.TryGetValue("CODE", out value))
                    {
                        inv.CODE = Convert.ToInt32(value);
                    }

                    resp.data.WAND_LIST[i] = inv;
                }
            }

            // Wings
            if (json_data.TryGetValue("WINGS_LIST", out value))
            {
                JsonArray json_inventory = (JsonArray)value;
                resp.data.WINGS_LIST = new RedeemSingleWingInfo[json_inventory.Count];
                for (int i = 0; i < json_inventory.Count; i++)
                {
                    RedeemSingleWingInfo inv = new RedeemSingleWingInfo();

                    JsonObject json_inv = (JsonObject)json_inventory[i];
                    if (json_inv.TryGetValue("CODE", out value))
                    {
                        inv.CODE = Convert.ToInt32(value);
                    }
                    // A wing without CLASS keeps 0, and without CODE keeps 0. The entry is stored
                    // either way.
                    if (json_inv.TryGetValue("CLASS", out value))
                    {
                        inv.CLASS = Convert.ToInt32(value);
                    }

                    resp.data.WINGS_LIST[i] = inv;
                }
            }

            // Items
            if (json_data.TryGetValue("ITEM_LIST", out value))
            {
                JsonArray json_inventory = (JsonArray)value;
                resp.data.ITEM_LIST = new RedeemSingleItemInfo[json_inventory.Count];
                for (int i = 0; i < json_inventory.Count; i++)
                {
                    RedeemSingleItemInfo inv = new RedeemSingleItemInfo();

                    JsonObject json_inv = (JsonObject)json_inventory[i];
                    if (json_inv.TryGetValue("CODE", out value))
                    {
                        inv.CODE = Convert.ToInt32(value);
                    }
                    // The amount is read separately from CODE. For example, {"CODE":7} gives an
                    // item with CODE 7 and COUNT 0.
                    if (json_inv.TryGetValue("COUNT", out value))
                    {
                        inv.COUNT = Convert.ToInt32(value);
                    }

                    resp.data.ITEM_LIST[i] = inv;
                }
            }
        }
		
		return resp;
	}
}
