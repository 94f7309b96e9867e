/// <summary>
/// Holds a payment point id and the callback for its result, both fixed at construction and only
/// read afterwards.
/// </summary>
public class CMPayRequest {

    private string _pointId;
    private System.Action<CMPayResponse> _response;

    public CMPayRequest(string pointId, System.Action<CMPayResponse> response)
    {
        _pointId = pointId;
        _response = response;
    }

    public string PointId
    {
        get{return _pointId;}
    }

    public System.Action<CMPayResponse> Response
    {
        get{return _response;}
    }
}
