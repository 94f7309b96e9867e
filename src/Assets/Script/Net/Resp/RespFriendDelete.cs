/// <summary>
/// Holds only what ParseCode reads; any "data" object is ignored.
/// </summary>
public class RespFriendDelete : RespBase
{

	public static new RespFriendDelete Deserialize(SimpleJson.JsonObject json)
	{
		RespFriendDelete respFriendDelete = new RespFriendDelete();
		respFriendDelete.ParseCode(json);
		return respFriendDelete;
	}
}
