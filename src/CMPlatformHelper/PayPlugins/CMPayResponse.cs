/// <summary>
/// Carries a payment result code and order id back to the caller. Code 1 counts as success and 3 as
/// cancel; every other code, including 0 and 2, makes IsFail true.
/// </summary>
public class CMPayResponse {
    public const int PAY_RESULT_NONE = 0;
	public const int PAY_RESULT_SUCCESS = 1;
	public const int PAY_RESULT_FAILED = 2;
	public const int PAY_RESULT_CANCEL = 3;

    private int _resultCode;
    private string _orderId;

    public CMPayResponse(int resultCode, string orderId)
    {
        _resultCode = resultCode;
        _orderId = orderId;
    }

    public int ResultCode
    {
        get{return _resultCode;}
    }

    public string OrderId
    {
        get{return _orderId;}
    }

    public bool IsSuccess()
    {
        return _resultCode == 1;
    }

    public bool IsCancel()
    {
	    return _resultCode == 3;
    }

    public bool IsFail()
    {
        return !IsSuccess() && !IsCancel();
    }
}
