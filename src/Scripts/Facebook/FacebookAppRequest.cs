/*
 * Holds one app request as three values fixed by the constructor: request id, Facebook id and
 * action type. Getters read them back, and no setters exist.
 */
using Facebook.Unity;
using UnityEngine;

public class FacebookAppRequest
{
    private string requestid = string.Empty;

    private string fbid = string.Empty;

    private ActionType actionType = ActionType.NONE;

    public FacebookAppRequest(string requestid, string fbid, ActionType actionType)
    {
        this.requestid = requestid;
        this.fbid = fbid;
        this.actionType = actionType;
    }

    public string GetRequestID()
    {
        return requestid;
    }

    public string GetFacebookID()
    {
        return fbid;
    }

    public ActionType GetActionType()
    {
        return actionType;
    }
}
