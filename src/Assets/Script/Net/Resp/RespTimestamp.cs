/*
 * Parses a reply carrying one value, data.TIMESTAMP, as a 64-bit integer. It stays 0 when "data"
 * or the key is missing, so 0 cannot be told apart from an absent value.
 */
using System;
using SimpleJson;

public class RespTimestamp : RespBase {
	public class _inline_data {
		public long TIMESTAMP;
	}

	public _inline_data data = new _inline_data();
	
	public static RespTimestamp Deserialize(JsonObject json)
	{
		RespTimestamp resp = new RespTimestamp();
		resp.ParseCode(json);
		
		object value = null;
		
		if (json.TryGetValue("data", out value))
		{
			JsonObject json_data = (JsonObject)value;
            if (json_data.TryGetValue("TIMESTAMP", out value))
            {
                resp.data.TIMESTAMP = Convert.ToInt64(value);
            }
        }
		
		return resp;
	}
}
