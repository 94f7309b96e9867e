/// <summary>
/// Holds only what ParseCode takes from the reply; no body is read.
/// </summary>
public class RespSendGps : RespBase
{

	public static new RespSendGps Deserialize(SimpleJson.JsonObject json)
	{
		RespSendGps respSendGps = new RespSendGps();
		respSendGps.ParseCode(json);
		return respSendGps;
	}
}
