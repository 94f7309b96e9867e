/*
 * Reads the server configuration reply. After the base code, four package settings are copied from
 * snake-case keys in "data" into PascalCase fields. Each setting stays 0 when its key is missing
 * or when "data" is absent.
 */
using System;
using SimpleJson;

public class RespServerConfig : RespBase {
    /// <summary>
    /// Fields map to keys by spelling, not by name: PackageUnlimitPlay comes from
    /// PACKAGE_UNLIMIT_PLAY, PackagePayCheap from PACKAGE_PAY_CHEAP, and so on. Renaming a field
    /// does not change the key it is read from.
    /// </summary>
    public class _inline_data {
        public int PackageUnlimitPlay;

        public int PackagePayCheap;
        public int PackageCheapMan;
        public int PackageTimeLimit;
    }

	public _inline_data data = new _inline_data();
	
	public static RespServerConfig Deserialize(JsonObject json)
	{
        RespServerConfig resp = new RespServerConfig();
		resp.ParseCode(json);
		
		object value = null;
		
		if (json.TryGetValue("data", out value))
		{
			JsonObject json_data = (JsonObject)value;

            // Unlimit Play
            if (json_data.TryGetValue("PACKAGE_UNLIMIT_PLAY", out value))
            {
                resp.data.PackageUnlimitPlay = Convert.ToInt32(value);
            }

            // Cheap
            if (json_data.TryGetValue("PACKAGE_PAY_CHEAP", out value))
            {
                resp.data.PackagePayCheap = Convert.ToInt32(value);
            }
            if (json_data.TryGetValue("PACKAGE_CHEAP_MAN", out value))
            {
                resp.data.PackageCheapMan = Convert.ToInt32(value);
            }
            if (json_data.TryGetValue("PACKAGE_TIME_LIMIT", out value))
            {
                resp.data.PackageTimeLimit = Convert.ToInt32(value);
            }
        }
		
		return resp;
	}
}
