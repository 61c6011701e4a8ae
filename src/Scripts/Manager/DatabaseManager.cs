/*
 * Syncs the player's saves with a remote HTTP server. Writes are POSTs whose send is started
 * without being awaited: level scores and the full self record go through SendData, which drops
 * them unless Facebook login is active and otherwise stamps the MD5 of the logged-in id. Reads are
 * coroutines that must run under StartCoroutine; they GET semicolon-separated text and apply it to
 * the injected Player, or pass it to FacebookManager for other players. Several loads write back.
 * A newer local record is re-uploaded, a server missing level 1 gets all local progress, and each
 * applied server command is deleted and followed by a save.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Security.Cryptography;
using UnityEngine.Networking;
using DG.Tweening;
using UnityEngine.UI;

public class DatabaseManager
{
    /// <summary>
    /// Every URL here is built with an http scheme from this host and a handle name, e.g. the
    /// handle SaveSelfData gives the path /SaveSelfData/.
    /// </summary>
    private const string SERVER_NAME = "raldevik.example:13889";

    /// <summary>
    /// Filled in by injection. The methods below use player, facebookManager and statsManager
    /// without null checks, so they must run only after injection.
    /// </summary>
    [Inject]
    public Player player { get; set; }

    [Inject]
    public PlayerGems playerGems { get; set; }

    [Inject]
    public FacebookManager facebookManager { get; set; }

    [Inject]
    public StatsManager statsManager { get; set; }

    /// <summary>
    /// The level goes out as a plain int. Like every SendData call, it is silently dropped while
    /// logged out.
    /// </summary>
    public void SaveLevelScore(int level, int score, int stars)
    {
        WWWForm form = new WWWForm();
        form.AddField("LEVEL", level);
        form.AddField("SCORE", score);
        form.AddField("STARS", stars);
        SendData(form, "SaveLevelScore");
    }

    /// <summary>
    /// Posts the form to /handle/ with the hashed Facebook id added as FBID. Send is started but
    /// not yielded, so the caller never sees a result or an error.
    /// </summary>
    private void SendData(WWWForm form, string handle)
    {
        var fbid_md5 = Utils.Md5Sum("UNITY_EDITOR");
        // Returning here before any network work means saves made while logged out are lost, not
        // queued.
        if (!facebookManager.IsLoggedIn())
            return;
        fbid_md5 = Utils.Md5Sum(FacebookManager.fbid);
        form.AddField("FBID", fbid_md5);
        string url = "http://" + SERVER_NAME + "/" + handle + "/";
        UnityWebRequest request = UnityWebRequest.Post(url, form);
        request.Send();
    }

    public void SaveSelfData()
    {
        // UpdateSelfLocalData reads the server's copy of this record by position: 0 user id, 1
        // gems, 2 coins, 3 to 9 the seven booster counts in the same order as below, and 12 the
        // saved time.
        WWWForm form = new WWWForm();
        form.AddField("UID", statsManager.getUserId());
        form.AddField("GEMS", player.Gems);
        form.AddField("COINS", player.Coins);
        // NEW BOOSTERS
        int boosterCount = 0;
        player.HasBoosterAsset(BoosterType.PRE_LEVEL_EXTRA_MOVES, out boosterCount);
        form.AddField("PRE_EXTRA_MOVE", boosterCount);
        player.HasBoosterAsset(BoosterType.PRE_LEVEL_STRIPE_BOMBS, out boosterCount);
        form.AddField("PRE_STRIPE_BOMB", boosterCount);
        player.HasBoosterAsset(BoosterType.PRE_LEVEL_SUPER_COLORS, out boosterCount);
        form.AddField("PRE_SUPER_COLOR", boosterCount);
        player.HasBoosterAsset(BoosterType.HUMMER, out boosterCount);
        form.AddField("BOOSTER_HUMMER", boosterCount);
        player.HasBoosterAsset(BoosterType.BRUSH, out boosterCount);
        form.AddField("BOOSTER_BRUSH", boosterCount);
        player.HasBoosterAsset(BoosterType.OCTOPUS, out boosterCount);
        form.AddField("BOOSTER_OCTOPUS", boosterCount);
        player.HasBoosterAsset(BoosterType.SUPER_COLOR, out boosterCount);
        form.AddField("BOOSTER_SUPER_COLOR", boosterCount);
        // Sent as the number of entries in the score list, e.g. 12 stored scores send 12.
        form.AddField("HIGHEST_LEVEL", player.GetScoreList().Count);
        form.AddField("UNLOCKED_BIRDS", 0);
        // The same UTC timestamp is stored locally and sent, so UpdateSelfLocalData can later tell
        // which side is newer. The local copy is written even when SendData then skips the upload
        // because the user is logged out.
        var timeNow = DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss");
        PlayerPrefs.SetString("DataLastSavedTime", timeNow);
        form.AddField("SAVED_TIME", timeNow);

        SendData(form, "SaveSelfData");
    }

    // You can call this like below:
    // StartCoroutine(LoadSelfData(callbackFunction, null));
    // or
    // StartCoroutine(LoadSelfData());
    public IEnumerator LoadSelfData(TweenCallback callback = null, TweenCallback failedCallback = null)
    {
        // When logged out, only failedCallback runs and no request is made. On success,
        // UpdateSelfLocalData runs before callback, so callback sees the updated Player values.
        if (facebookManager.IsLoggedIn())
        {
            var fbid_md5 = Utils.Md5Sum("UNITY_EDITOR");
            fbid_md5 = Utils.Md5Sum(FacebookManager.fbid);

            string url = string.Format("http://" + SERVER_NAME + "/LoadSelfData/?FBID={0}", fbid_md5);
            using (UnityWebRequest www = UnityWebRequest.Get(url))
            {
                // The yield suspends the coroutine until the request finishes; the using block
                // disposes the request after either branch.
                yield return www.Send();
                if (www.isError)
                {
                    Debug.Log(www.error);
                    if (failedCallback != null)
                        failedCallback();
                }
                else
                {
                    UpdateSelfLocalData(www.downloadHandler.text);
                    if (callback != null)
                        callback();
                }
            }
        }
        else
        {
            if (failedCallback != null)
                failedCallback();
        }
    }

    private void UpdateSelfLocalData(string rawText)
    {
        string[] parts = rawText.Split(';');
        // Any empty field, seen as two adjacent separators, aborts the whole update, so a record
        // with gaps never touches local values.
        if (rawText.Contains(";;")) return;
        DateTime dataLastSavedTime = DateTime.Parse(PlayerPrefs.GetString("DataLastSavedTime", "2018-01-01 00:00:00"));
        // The server's saved time is field 12; fields 10 and 11 are not read here.
        DateTime dataSavedTime = DateTime.Parse(parts[12]);
        // Server newer: local values are overwritten. Local newer: the local record is pushed
        // back. Equal times: nothing happens.
        if (dataLastSavedTime < dataSavedTime)
        {
            // Only a value exactly 36 characters long replaces the stored user id; any other
            // length keeps the local one.
            if (parts[0].Length == 36)
                statsManager.setUserId(parts[0]);
            // Fields are applied in order. int.Parse throws on a non-numeric field, and the
            // assignments made before it stay.
            player.Gems = int.Parse(parts[1]);
            player.Coins = int.Parse(parts[2]);
            player.SetBoosterAsset(BoosterType.PRE_LEVEL_EXTRA_MOVES, int.Parse(parts[3]));
            player.SetBoosterAsset(BoosterType.PRE_LEVEL_STRIPE_BOMBS, int.Parse(parts[4]));
            player.SetBoosterAsset(BoosterType.PRE_LEVEL_SUPER_COLORS, int.Parse(parts[5]));
            player.SetBoosterAsset(BoosterType.HUMMER, int.Parse(parts[6]));
            player.SetBoosterAsset(BoosterType.BRUSH, int.Parse(parts[7]));
            player.SetBoosterAsset(BoosterType.OCTOPUS, int.Parse(parts[8]));
            player.SetBoosterAsset(BoosterType.SUPER_COLOR, int.Parse(parts[9]));
        }
        else if (dataLastSavedTime > dataSavedTime)
        {
            // Local data is newer, so it is re-uploaded instead of being overwritten.
            SaveSelfData();
        }
    }

    // You can call this like below:
    // StartCoroutine(LoadLevelScore(FacebookManager.fbid, callbackFunction));
    // or
    // StartCoroutine(LoadLevelScore(FacebookManager.fbid));
    public IEnumerator LoadLevelScore(string fbid = "UNITY_EDITOR", Action<FacebookFriend> callback = null)
    {   
        // Hashes whatever id it is given, unlike the self loaders, which hash
        // FacebookManager.fbid. On success the body and callback are handed to
        // AddFacebookFriendScore. On error or when logged out, nothing beyond a log line happens,
        // and callback is never called here.
        if (facebookManager.IsLoggedIn())
        {
            var fbid_md5 = Utils.Md5Sum(fbid);
            string url = string.Format("http://" + SERVER_NAME + "/LoadLevelScore/?FBID={0}", fbid_md5);
            using (UnityWebRequest www = UnityWebRequest.Get(url))
            {
                yield return www.Send();
                if (www.isError)
                {
                    Debug.Log(www.error);
                }
                else
                {
                    facebookManager.AddFacebookFriendScore(fbid_md5, www.downloadHandler.text, callback);
                }
            }
        }
    }

    // You can call this like below:
    // StartCoroutine(LoadSelfLevelScore(callbackFunction, null));
    // or
    // StartCoroutine(LoadSelfLevelScore());
    public IEnumerator LoadSelfLevelScore(TweenCallback callback = null, TweenCallback failedCallback = null)
    {
        if (facebookManager.IsLoggedIn())
        {
            var fbid_md5 = Utils.Md5Sum("UNITY_EDITOR");
            fbid_md5 = Utils.Md5Sum(FacebookManager.fbid);

            string url = string.Format("http://" + SERVER_NAME + "/LoadLevelScore/?FBID={0}", fbid_md5);
            using (UnityWebRequest www = UnityWebRequest.Get(url))
            {
                yield return www.Send();
                // Tracks whether the server holds any level 1 row; that decides below whether
                // local progress must be uploaded.
                bool hasLevelOneData = false;
                if (www.isError)
                {
                    Debug.Log(www.error);
                    if (failedCallback != null)
                        failedCallback();
                }
                else
                {
                    // The body is level;score;stars repeated. For example "1;5000;3;2;4200;2;"
                    // splits into 7 parts and yields two triples; at i = 6 the test 8 < 7 fails,
                    // so the trailing empty part is ignored. An empty field inside the data stops
                    // parsing.
                    string[] parts = www.downloadHandler.text.Split(';');
                    for (int i = 0; i + 2 < parts.Length; i += 3)
                    {
                        if (parts[i] == string.Empty || parts[i + 1] == string.Empty || parts[i + 2] == string.Empty)
                            break;
                        LevelNumber lvl = (LevelNumber) int.Parse(parts[i]);
                        int score = int.Parse(parts[i + 1]);
                        int stars = int.Parse(parts[i + 2]);
                        if (lvl == LevelNumber.LEVEL1)
                            hasLevelOneData = true;
                        player.SetScore(lvl, score);
                        player.SetStars(lvl, stars);
                    }

                    // Without a level 1 row, which includes an empty response, all local state is
                    // uploaded: the self record, then one score per score-list entry.
                    if (!hasLevelOneData)
                    {
                        SaveSelfData();
                        // Entry i is posted as level i + 1, e.g. a 3-entry list posts levels 1, 2
                        // and 3.
                        for (int i = 0; i < player.GetScoreList().Count; i++)
                        {
                            SaveLevelScore(i + 1, player.GetScore((LevelNumber)(i + 1)), player.GetStars((LevelNumber)(i + 1)));
                        }
                    }

                    // Runs once the upload requests have been started, not when they have
                    // finished.
                    if (callback != null)
                        callback();
                }
            }
        }
        else
        {
            if (failedCallback != null)
                failedCallback();
        }
    }

    // You can call this like below:
    // StartCoroutine(LoadServerCommands(callbackFunction));
    // or
    // StartCoroutine(LoadServerCommands());
    public IEnumerator LoadServerCommands(TweenCallback callback = null, TweenCallback failedCallback = null)
    {
        // Unlike the other loaders, this one needs no Facebook login; it is keyed by the stats
        // user id.
        string url = string.Format("http://" + SERVER_NAME + "/LoadServerCommands/?UID={0}", statsManager.getUserId());
        using (UnityWebRequest www = UnityWebRequest.Get(url))
        {
            yield return www.Send();
            if (www.isError)
            {
                Debug.Log(www.error);
                if (failedCallback != null)
                    failedCallback();
            }
            else
            {
                // Commands arrive as id;command;argument triples, parsed with the same rules as
                // level scores.
                string[] parts = www.downloadHandler.text.Split(';');
                for (int i = 0; i + 2 < parts.Length; i += 3)
                {
                    if (parts[i] == string.Empty || parts[i + 1] == string.Empty || parts[i + 2] == string.Empty)
                        break;
                    string id = parts[i];
                    string cmd = parts[i + 1];
                    // Only addfunds is acted on; any other command is skipped and not deleted.
                    switch (cmd)
                    {
                        case "addfunds":
                            // E.g. an argument of 50 adds 50 gems. The command is then deleted on
                            // the server and the new total saved, once per command.
                            player.Gems += int.Parse(parts[i + 2]);
                            DeleteServerCommand(id);
                            SaveSelfData();
                            break;
                    }
                }
                if (callback != null) callback();
            }
        }
    }

    /// <summary>
    /// Posts directly instead of through SendData, so it sends no FBID and is not gated on login.
    /// </summary>
    public void DeleteServerCommand(string commandId)
    {
        WWWForm form = new WWWForm();
        form.AddField("ID", commandId);
        string url = "http://" + SERVER_NAME + "/DeleteServerCommand/";
        UnityWebRequest request = UnityWebRequest.Post(url, form);
        request.Send();
    }
}
