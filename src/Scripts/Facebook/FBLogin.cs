/*
 * Asks the Facebook SDK to log in with profile and friend-list read permissions, then calls the
 * callback once a result arrives, whatever that result is.
 */
using System;
using System.Collections.Generic;
using Facebook.Unity;

public static class FBLogin
{
    private static readonly List<string> readPermissions = new List<string>() { "public_profile", "user_friends" };

    public static void PromptForLogin(Action callback)
    {
        FB.LogInWithReadPermissions(readPermissions, result =>
        {
            if (callback != null)
            {
                callback();
            }
        });
    }
}
