/*
 * Reads a payment reply that carries a snapshot of the player's holdings. After ParseCode, the
 * optional "data" object gives four counts, a timestamp and an INFO string, then six lists. Each
 * list is built by casting to a JSON array, sizing a typed array to its count and passing every
 * element to that type's Deserialize. Keys are independent, so the order of the blocks has no
 * effect, and a missing key leaves its field at zero or null.
 */
using System;

public class RespPaycom : RespBase
{
	public class _inline_data
	{
		public int COUNT_DIA;
		public int COUNT_COIN;
		public int COUNT_KEY;
		public int COUNT_ENERGY;
		public long LAST_TIME;
		public string INFO;
		public EPISODE_Info[] MY_EPISODE_LIST;
		public CHAR_Info[] MY_CHAR_LIST;
		public WAND_Info[] MY_WAND_LIST;
		public WINGS_Info[] MY_WINGS_LIST;
		public ITEM_Info[] MY_ITEM_LIST;
		public SHOP_PACKAGE_INFO[] MY_SHOP_PACKAGE_LIST;
	}
	public RespPaycom._inline_data data = new RespPaycom._inline_data();

	public static new RespPaycom Deserialize(SimpleJson.JsonObject json)
	{
		// respLogin here is the RespPaycom instance that is filled and returned at the end.
		RespPaycom respLogin = new RespPaycom();
		respLogin.ParseCode(json);
		object value = null;
		if (json.TryGetValue("data", out value))
		{
			SimpleJson.JsonObject obj = (SimpleJson.JsonObject)value;
			if (obj.TryGetValue("COUNT_DIA", out value)) {
				respLogin.data.COUNT_DIA = Convert.ToInt32(value);
			}
			if (obj.TryGetValue("COUNT_COIN", out value)) {
				respLogin.data.COUNT_COIN = Convert.ToInt32(value);
			}
			if (obj.TryGetValue("COUNT_KEY", out value)) {
				respLogin.data.COUNT_KEY = Convert.ToInt32(value);
			}
			if (obj.TryGetValue("COUNT_ENERGY", out value)) {
				respLogin.data.COUNT_ENERGY = Convert.ToInt32(value);
			}
			if (obj.TryGetValue("LAST_TIME", out value)) {
				respLogin.data.LAST_TIME = Convert.ToInt64(value);
			}
			if (obj.TryGetValue("INFO", out value)) {
				// INFO is kept as text through Convert.ToString, so a number sent under this key
				// still becomes a string.
				respLogin.data.INFO = Convert.ToString(value);
			}

			if (obj.TryGetValue("MY_EPISODE_LIST", out value))
			{
				// Every list block below has this shape; a non-array value or a non-object element
				// makes a cast throw, and nothing is returned.
				SimpleJson.JsonArray jsonArray = (SimpleJson.JsonArray)value;
				respLogin.data.MY_EPISODE_LIST = new EPISODE_Info[jsonArray.Count];
				// The loop variable i is declared again in each block; its scope ends with its for
				// statement, so the reuse compiles.
				for (int i = 0; i < jsonArray.Count; i++)
				{
					respLogin.data.MY_EPISODE_LIST[i] = EPISODE_Info.Deserialize(
						(SimpleJson.JsonObject)jsonArray[i]);
				}
			}
			if (obj.TryGetValue("MY_CHAR_LIST", out value))
			{
				SimpleJson.JsonArray jsonArray2 = (SimpleJson.JsonArray)value;
				respLogin.data.MY_CHAR_LIST = new CHAR_Info[jsonArray2.Count];
				for (int i = 0; i < jsonArray2.Count; i++)
				{
					respLogin.data.MY_CHAR_LIST[i] = CHAR_Info.Deserialize(
						(SimpleJson.JsonObject)jsonArray2[i]);
				}
			}
			if (obj.TryGetValue("MY_WAND_LIST", out value))
			{
				SimpleJson.JsonArray jsonArray3 = (SimpleJson.JsonArray)value;
				respLogin.data.MY_WAND_LIST = new WAND_Info[jsonArray3.Count];
				for (int i = 0; i < jsonArray3.Count; i++)
				{
					respLogin.data.MY_WAND_LIST[i] = WAND_Info.Deserialize(
						(SimpleJson.JsonObject)jsonArray3[i]);
				}
			}
			if (obj.TryGetValue("MY_WINGS_LIST", out value))
			{
				SimpleJson.JsonArray jsonArray4 = (SimpleJson.JsonArray)value;
				respLogin.data.MY_WINGS_LIST = new WINGS_Info[jsonArray4.Count];
				for (int i = 0; i < jsonArray4.Count; i++)
				{
					respLogin.data.MY_WINGS_LIST[i] = WINGS_Info.Deserialize(
						(SimpleJson.JsonObject)jsonArray4[i]);
				}
			}

			if (obj.TryGetValue("MY_ITEM_LIST", out value))
			{
				SimpleJson.JsonArray jsonArray5 = (SimpleJson.JsonArray)value;
				respLogin.data.MY_ITEM_LIST = new ITEM_Info[jsonArray5.Count];
				for (int i = 0; i < jsonArray5.Count; i++)
				{
					respLogin.data.MY_ITEM_LIST[i] = ITEM_Info.Deserialize(
						(SimpleJson.JsonObject)jsonArray5[i]);
				}
			}
			if (obj.TryGetValue("MY_SHOP_PACKAGE_LIST", out value))
			{
				SimpleJson.JsonArray jsonArray6 = (SimpleJson.JsonArray)value;
				// An empty MY_SHOP_PACKAGE_LIST yields a zero-length array, unlike the null left
				// when the key is absent.
				respLogin.data.MY_SHOP_PACKAGE_LIST = new SHOP_PACKAGE_INFO[jsonArray6.Count];
				for (int i = 0; i < jsonArray6.Count; i++)
				{
					respLogin.data.MY_SHOP_PACKAGE_LIST[i] = SHOP_PACKAGE_INFO.Deserialize(
						(SimpleJson.JsonObject)jsonArray6[i]);
				}
			}
		}
		return respLogin;
	}
}
