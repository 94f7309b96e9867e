/// <summary>
/// Parses the online-friends reply: after ParseCode, the ONLINE_PERSON array in the optional "data"
/// object becomes a PERSON_Simple array of the same length, with one element per JSON object.
/// </summary>
public class ReqFriendOnline : RespBase
{
	public class _inline_data
	{
		public PERSON_Simple[] ONLINE_PERSON;
	}
	public ReqFriendOnline._inline_data data = new ReqFriendOnline._inline_data();

	public static new ReqFriendOnline Deserialize(SimpleJson.JsonObject json)
	{
		ReqFriendOnline reqFriendOnline = new ReqFriendOnline();
		reqFriendOnline.ParseCode(json);
		object value = null;
		if (json.TryGetValue("data", out value))
		{
			SimpleJson.JsonObject obj = (SimpleJson.JsonObject)value;
			if (obj.TryGetValue("ONLINE_PERSON", out value))
			{
				SimpleJson.JsonArray jsonArray = (SimpleJson.JsonArray)value;
				// An absent ONLINE_PERSON key leaves the array null, whereas an empty JSON array
				// gives length zero.
				reqFriendOnline.data.ONLINE_PERSON = new PERSON_Simple[jsonArray.Count];
				for (int i = 0; i < jsonArray.Count; i++)
				{
					reqFriendOnline.data.ONLINE_PERSON[i] = PERSON_Simple.Deserialize((SimpleJson.JsonObject)jsonArray[i]);
				}
			}
		}
		return reqFriendOnline;
	}
}
