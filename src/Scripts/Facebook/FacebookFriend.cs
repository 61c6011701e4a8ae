using System;
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// A friend keyed by the MD5 of their Facebook ID, holding one (score, stars) pair per level
/// reported by the server.
/// </summary>
public class FacebookFriend
{
    private string fbid_md5 = string.Empty;

    private string fbname = string.Empty;

    private Sprite profilePicture;

    private Dictionary<LevelNumber, KeyValuePair<int, int>> scoreMap;

    public FacebookFriend(string fbid_md5, string fbname)
    {
        this.fbid_md5 = fbid_md5;
        this.fbname = fbname;
        scoreMap = new Dictionary<LevelNumber, KeyValuePair<int, int>>();
    }

    // Returns the highest passed level of this Friend
    public LevelNumber GetHighestLevel()
    {
        // Starts at -1, so a friend with no scores returns (LevelNumber)-1; levels 3 and 7 give 7.
        LevelNumber highestLevel = (LevelNumber)(-1);
        foreach (LevelNumber level in scoreMap.Keys)
        {
            highestLevel = (LevelNumber)Mathf.Max((int)highestLevel, (int)level);
        }
        return highestLevel;
    }

    // Returns Facebook ID of this Facebook Friend
    public string GetFacebookID()
    {
        return fbid_md5;
    }

    // Returns Facebook Name of this Facebook Friend
    public string GetFacebookName()
    {
        return fbname;
    }

    // Sets the profile picture Sprite of this Facebook Friend
    public void SetProfilePicture(Sprite sprite)
    {
        profilePicture = sprite;
    }

    // Returns the profile picture Sprite of this Facebook Friend, or NULL if not set yet.
    public Sprite GetProfilePicture()
    {
        return profilePicture;
    }

    /// <summary>
    /// rawText is flat level;score;stars triples: "3;1200;2;4;800;1" gives level 3 → (1200, 2) and
    /// level 4 → (800, 1).
    /// </summary>
    public void AddScoresFromServerData(string rawText)
    {
        string[] parts = rawText.Split(';');
        // Parsing stops at the first empty field or incomplete trailing triple; a level already
        // present makes Dictionary.Add throw.
        for (int i = 0; i + 2 < parts.Length; i += 3)
        {
            if (parts[i] == string.Empty || parts[i + 1] == string.Empty || parts[i + 2] == string.Empty)
                break;
            LevelNumber lvl = (LevelNumber) int.Parse(parts[i]);
            int score = int.Parse(parts[i + 1]);
            int stars = int.Parse(parts[i + 2]);
            scoreMap.Add(lvl, new KeyValuePair<int, int>(score, stars));
        }
    }

    public int GetScore(LevelNumber levelNumber)
    {
        // A level with no entry scores 0.
        if (scoreMap.ContainsKey(levelNumber))
        {
            return scoreMap[levelNumber].Key;
        }
        return 0;
    }
}
