/*
 * Wraps the Facebook SDK for login state, the player's own profile, friends and game requests. The
 * static fbid doubles as the login state: GetSelfID fills it, IsLoggedIn checks that it is
 * non-empty, and SignOut clears it. The loaders do nothing while it is empty. Friends are stored
 * under a Utils.Md5Sum hash of their ID, while Graph requests use the raw ID, so lookups that take
 * a raw ID hash it before comparing. Life requests are sent with a data tag that GetAppRequests
 * turns back into action types.
 */
using UnityEngine;
using DG.Tweening;
using Facebook.Unity;
using System.Collections.Generic;
using System;
public class FacebookManager
{
    /// <summary>
    /// Width and height in pixels requested for every profile picture.
    /// </summary>
    private const int PICTURE_WIDE = 200;

    /// <summary>
    /// These are static, so all instances share one login; an empty fbid means logged out.
    /// </summary>
    public static string fbid = string.Empty;
    public static string fbname = string.Empty;
    public Sprite profilePicture;

    /// <summary>
    /// Within this class only SignOut clears these lists, and adding a friend does not check for an
    /// existing ID.
    /// </summary>
    public List<FacebookFriend> facebookFriends = new List<FacebookFriend>();
    public List<FacebookAppRequest> facebookAppRequests = new List<FacebookAppRequest>();

    // For dependency injection
    [Inject]
    public DatabaseManager databaseManager { get; set; }

    [Inject]
    public LoadFriendDataFromServerCommand loadFriendDataFromServerCommand
    {
        get;
        set;
    }

    [Inject]
    public LoadSelfDataFromServerCommand loadSelfDataFromServerCommand
    {
        get;
        set;
    }

    public void AddFacebookFriend(FacebookFriend facebookFriend)
    {
        // add Facebook friend
        facebookFriends.Add(facebookFriend);
    }

    public List<FacebookFriend> GetFacebookFriends()
    {
        return facebookFriends;
    }

    public void SetFacebookFriendProfilePicture(string facebookID, Sprite sprite, Action<FacebookFriend> callback = null)
    {
        // Takes the raw ID and hashes it to match the stored key. Only the first matching friend
        // gets the sprite and the callback.
        foreach (FacebookFriend friend in facebookFriends)
        {
            string fbid_md5 = Utils.Md5Sum(facebookID);
            if (friend.GetFacebookID() == fbid_md5)
            {
                // add profile picture to friend
                friend.SetProfilePicture(sprite);

                // invoke callback methods
                if (callback != null)
                {
                    callback(friend);
                }

                break;
            }
        }

    }

    public void AddFacebookFriendScore(string fbid_md5, string rawText, Action<FacebookFriend> callback = null)
    {
        // Unlike the picture setter, this takes an ID that is already hashed and does not stop at
        // the first match. Every entry with that hash gets the scores and its own callback.
        for (int i = 0; i < facebookFriends.Count; i++)
        {
            if (facebookFriends[i].GetFacebookID() == fbid_md5)
            {
                // add score
                facebookFriends[i].AddScoresFromServerData(rawText);

                // invoke callback methods
                if (callback != null)
                {
                    callback(facebookFriends[i]);
                }
            }
        }
    }

    public void GetSelfID(TweenCallback callback = null, TweenCallback failedCallback = null)
    {
        string queryForSelfID = "/me?fields=id,first_name";
        // On error only failedCallback runs and fbid stays unchanged, so IsLoggedIn keeps
        // reporting what it did before.
        FB.API(queryForSelfID, HttpMethod.GET, result =>
        {
            if (result.Error != null)
            {
                Debug.LogError(result.Error);
                if (failedCallback != null)
                {
                    failedCallback();
                }
            }
            else
            {
                object id;
                // Missing fields keep their previous values, and the self-data command and the
                // callback still run in that case.
                if (result.ResultDictionary.TryGetValue("id", out id))
                {
                    fbid = (string)id;
                }
                object firstName;
                if (result.ResultDictionary.TryGetValue("first_name", out firstName))
                {
                    fbname = (string)firstName;
                }
                loadSelfDataFromServerCommand.Execute();

                if (callback != null)
                {
                    callback();
                }
            }
        });
    }

    private void OnSelfProfilePictureRequest(IGraphResult result, TweenCallback callback)
    {
        Debug.Log("LoadSelfProfilePicture");

        // Any failure, cancellation or missing texture is dropped silently; the callback runs only
        // when a new picture has been set.
        if (result != null &&
            string.IsNullOrEmpty(result.Error) &&
            !result.Cancelled &&
            result.Texture != null)
        {
            // The sprite covers the whole texture and has its pivot at the center.
            profilePicture = Sprite.Create(result.Texture, new Rect(0f, 0f, result.Texture.width, result.Texture.height), Vector2.one / 2f);

            if (callback != null)
            {
                callback();
            }
        }
    }

    public void LoadSelfProfilePicture(TweenCallback callback)
    {
        if (this.IsLoggedIn())
        {
            // Skipped while logged out, and in that case the callback never runs.
            FB.API(GraphUtil.GetPictureQuery("me", PICTURE_WIDE, PICTURE_WIDE, null, false), HttpMethod.GET, r => this.OnSelfProfilePictureRequest(r, callback), null);
        }
    }

    private void OnFacebookFriendProfilePictureRequest(IGraphResult result, string facebookID, Action<FacebookFriend> callback)
    {
        if (result != null &&
            string.IsNullOrEmpty(result.Error) &&
            !result.Cancelled &&
            result.Texture != null)
        {
            Sprite sprite = Sprite.Create(result.Texture, new Rect(0f, 0f, result.Texture.width, result.Texture.height), Vector2.one / 2f);

            SetFacebookFriendProfilePicture(facebookID, sprite, callback);
        }
    }

    public void LoadFacebookFriendProfilePicture(string facebookID, Action<FacebookFriend> callback = null)
    {
        if (this.IsLoggedIn())
        {
            // Requests the picture by raw ID; the handler hashes that ID again to find the friend
            // entry.
            FB.API(GraphUtil.GetPictureQuery(facebookID, PICTURE_WIDE, PICTURE_WIDE, null, false), HttpMethod.GET, r => this.OnFacebookFriendProfilePictureRequest(r, facebookID, callback), null);
        }
    }

    public void LoadFacebookFriends(Action<FacebookFriend> onFriendDataLoaded = null, Action<FacebookFriend> onProfilePictureLoaded = null)
    {
        if (this.IsLoggedIn())
        {
            // The query asks for at most 100 friends, each with an ID and a first name.
            string queryForFriends = "/me/friends?fields=id,first_name&limit=100";
            FB.API(queryForFriends, HttpMethod.GET, result =>
            {
                Debug.Log("GetFriendsCallback");

                // On error nothing is added and neither callback runs.
                if (result.Error != null)
                {
                    Debug.LogError(result.Error);
                    return;
                }

                object friendList;
                if (result.ResultDictionary.TryGetValue("data", out friendList))
                {
                    // Get all available friends
                    foreach (object item in (List<object>)friendList)
                    {
                        Dictionary<string, object> dictionary = (Dictionary<string, object>)item;

                        // This friend's facebook id
                        object idValue = dictionary["id"];
                        // Friends whose ID is null are skipped.
                        if (idValue != null)
                        {
                            string facebookID = (string)idValue;
                            // The hash keys the local list, while the server load and the picture
                            // request below use the raw ID.
                            string fbid_md5 = Utils.Md5Sum(facebookID);

                            // This friend's facebook name
                            string facebookName = (string)dictionary["first_name"];

                            // add Facebook friend
                            AddFacebookFriend(new FacebookFriend(fbid_md5, facebookName));

                            // load data of this friend from server
                            loadFriendDataFromServerCommand.Execute(facebookID, onFriendDataLoaded);

                            // load profile picture of this friend from Facebook
                            LoadFacebookFriendProfilePicture(facebookID, onProfilePictureLoaded);
                        }
                    }
                }
            });
        }
    }

    public void InviteFriends()
    {
        // Sends a request to friends who do not use the app, with an empty data string.
        // GetAppRequests on the receiving side maps it to no action and skips it.
        string title = "Please check out this game!!";
        List<object> filters = new List<object>() { "app_non_users" };

        FB.AppRequest(
            title,
            null,
            filters,
            null,
            null,
            string.Empty,
            "Invite Friends"
        );
    }

    public void AskForLife()
    {
        // GetAppRequests turns the "askforlife" data tag into ASK_FOR_LIFE. The filter limits the
        // picker to friends who use the app.
        string title = "Please send me a life!";
        List<object> filters = new List<object>() { "app_users" };

        FB.AppRequest(
            title,
            null,
            filters,
            null,
            null,
            "askforlife",
            "Ask for Life"
        );
    }

    public void SendLife(List<string> fbids)
    {
        // Sent straight to the given IDs with the "sendlife" tag, which is read back as SEND_LIFE.
        FB.AppRequest(
            "Sending you a life!",
            fbids,
            null,
            null,
            null,
            "sendlife",
            "Sending a Life"
        );
    }

    public void GetAppRequests(TweenCallback callback = null)
    {
        if (this.IsLoggedIn())
        {
            // Reads the player's pending requests. Only requests with a sender ID, a data string,
            // an ID and a known tag are kept.
            string queryForAppRequests = "/me/apprequests";
            FB.API(queryForAppRequests, HttpMethod.GET, result =>
            {
                Debug.Log("GetGameRequestsCallback");

                if (result.Error != null)
                {
                    Debug.LogError(result.Error);
                    return;
                }

                object requestList;
                if (result.ResultDictionary.TryGetValue("data", out requestList))
                {
                    // for all requests
                    foreach (object objAppRequest in (List<object>)requestList)
                    {
                        Dictionary<string, object> dictionaryForAppRequest = (Dictionary<string, object>)objAppRequest;

                        Dictionary<string, object> dictionaryForSender = (Dictionary<string, object>)dictionaryForAppRequest.GetValueOrDefault("from");
                        string data = (string)dictionaryForAppRequest.GetValueOrDefault("data");
                        string requestId = (string)dictionaryForAppRequest["id"];

                        if (dictionaryForSender != null && data != null && requestId != null)
                        {
                            string fbidForSender = (string)dictionaryForSender["id"];

                            if (fbidForSender != null)
                            {
                                // Parse what type of action is this
                                ActionType actionType = ActionType.NONE;
                                // Any other tag stays NONE and the request is skipped. Kept
                                // requests are appended to the existing list, which is not cleared
                                // here.
                                if (data == "askforlife")
                                {
                                    actionType = ActionType.ASK_FOR_LIFE;
                                }
                                else if (data == "sendlife")
                                {
                                    actionType = ActionType.SEND_LIFE;
                                }

                                if (actionType != ActionType.NONE)
                                {
                                    // add app request
                                    facebookAppRequests.Add(new FacebookAppRequest(requestId, fbidForSender, actionType));
                                }
                            }
                        }
                    }

                    // The callback runs only when the response holds a data list, not on error.
                    if (callback != null)
                    {
                        callback();
                    }
                }
            });
        }
    }

    /// <summary>
    /// Answers all senders with a single SendLife request, then removes each handled request with
    /// its own Graph DELETE.
    /// </summary>
    public void AcceptRequestsAndSends(List<string> fbids, List<string> requestIds)
    {
        // send life
        SendLife(fbids);

        // delete requests
        for (int i = 0; i < requestIds.Count; i++)
        {
            DeleteAppRequest(requestIds[i]);
        }
    }

    public void DeleteAppRequest(string requestId)
    {
        // The request ID itself is the Graph path that gets deleted.
        FB.API(requestId, HttpMethod.DELETE, result =>
        {
            Debug.Log(requestId + " deleted");
        });
    }

    public FacebookFriend GetFacebookFriendByID(string fbid)
    {
        for (int i = 0; i < facebookFriends.Count; i++)
        {
            FacebookFriend facebookFriend = facebookFriends[i];
            // Hashes the raw ID for the comparison. The first match is returned only when its name
            // is non-empty; otherwise the search stops and null is returned.
            if (facebookFriend.GetFacebookID() == Utils.Md5Sum(fbid))
            {
                if (facebookFriend.GetFacebookName() != string.Empty)
                {
                    return facebookFriend;
                }
                break;
            }
        }

        return null;
    }

    public bool IsLoggedIn()
    {
        // Login state is simply whether GetSelfID has stored an ID.
        return FacebookManager.fbid != string.Empty;
    }

    public void SignOut()
    {
        // Clearing fbid makes IsLoggedIn false, so the picture, friend and request loaders skip
        // their requests until GetSelfID runs again.
        FacebookManager.fbid = string.Empty;
        FacebookManager.fbname = string.Empty;
        profilePicture = null;

        facebookFriends.Clear();
        facebookAppRequests.Clear();
    }

}
