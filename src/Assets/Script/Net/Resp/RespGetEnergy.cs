/// <summary>
/// Holds only the result of ParseCode; the reply's body is not read.
/// </summary>
public class RespGetEnergy : RespBase
{

	public static new RespGetEnergy Deserialize(SimpleJson.JsonObject json)
	{
		RespGetEnergy respGetEnergy = new RespGetEnergy();
		respGetEnergy.ParseCode(json);
		return respGetEnergy;
	}
}
