/*
 * Starts an iOS payment through the platform helper and keeps one pending request, which the next
 * callback takes.
 */
using UnityEngine;

public class IOSPayManager {

    private static CMPayRequest currentRequest;

    public static void DoPay(string pointId, System.Action<CMPayResponse> response)
    {
        CMPayRequest request = new CMPayRequest(pointId, response);
        // Only the latest request is kept; a callback arriving after a second DoPay goes to that
        // second request.
        currentRequest = request;
        CMPlatformHelper.ios_Pay(pointId);
    }

    //回调接口
    public static void PayCallBack(int resultCode, string transactionIdentifier)
    {
        if (currentRequest == null)
            return;

        CMPayRequest request = currentRequest;
        // Clearing before invoking means a further callback without a new DoPay is ignored.
        currentRequest = null;

        if(request.Response != null)
        {
            CMPayResponse response = new CMPayResponse(resultCode, transactionIdentifier);
            request.Response(response);
        }
    }
}
