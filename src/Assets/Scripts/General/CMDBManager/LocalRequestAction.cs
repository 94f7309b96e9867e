using System;
using SimpleJson;

// a local route of CMRequestAction: answers the request at once, or later through the callback
public delegate JsonObject LocalRequestAction(RequestInfo reqInfo);
public delegate void LocalRequestAsyncAction(RequestInfo reqInfo, Action<JsonObject> callback);
