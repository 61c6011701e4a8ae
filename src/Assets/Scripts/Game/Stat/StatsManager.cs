/*
 * Reports game events to a stats server as HTTP form posts. Each public log method fills a WWWForm
 * with event fields and calls sendLogData with an endpoint handle. sendLogData adds the user id,
 * platform, stats version and a language-based locale, then posts without waiting for a reply. The
 * user id and A/B group are created on first use and kept in PlayerPrefs, so they stay the same
 * across sessions. Conversion steps are stored there too, so each step is sent at most once.
 */
using System;
using UnityEngine;
using System.Text;
using System.Security.Cryptography;
using UnityEngine.Networking;
using System.Collections.Generic;


public class StatsManager
{


    public static NetworkReachability internetReachability;


    /// <summary>
    /// Filled by the constructor; sendLogData reads the id through getUserId rather than from this
    /// field.
    /// </summary>
    string m_strUID = string.Empty;

    /// <summary>
    /// Host and port that sendLogData places into each http URL.
    /// </summary>
    private const string SERVER_NAME = @"stats.example:60000";

    /// <summary>
    /// Maps the device language to a locale tag; a language not listed here gets the fallback
    /// returned by ToCountryCode.
    /// </summary>
    private static readonly Dictionary<SystemLanguage, String> CountryCodes = new Dictionary<SystemLanguage, String>
    {
        { SystemLanguage.Afrikaans, "af-ZA" },
        { SystemLanguage.Arabic, "ar-SA" },
        { SystemLanguage.Basque, "eu-ES" },
        { SystemLanguage.Belarusian, "be-BY" },
        { SystemLanguage.Bulgarian, "bg-BG" },
        { SystemLanguage.Catalan, "ca-ES" },
        { SystemLanguage.Chinese, "zh-CN" },
        { SystemLanguage.Czech, "cs-CZ" },
        { SystemLanguage.Danish, "da-DK" },
        { SystemLanguage.Dutch, "nl-NL" },
        { SystemLanguage.English, "en-US" },
        { SystemLanguage.Estonian, "et-EE" },
        { SystemLanguage.Faroese, "fo-FO" },
        { SystemLanguage.Finnish, "fi-FI" },
        { SystemLanguage.French, "fr-FR" },
        { SystemLanguage.German, "de-DE" },
        { SystemLanguage.Greek, "el-GR" },
        { SystemLanguage.Hebrew, "he-IL" },
        { SystemLanguage.Hungarian, "hu-HU" },
        { SystemLanguage.Icelandic, "is-IS" },
        { SystemLanguage.Indonesian, "id-ID" },
        { SystemLanguage.Italian, "it-IT" },
        { SystemLanguage.Japanese, "ja-JP" },
        { SystemLanguage.Korean, "ko-KR" },
        { SystemLanguage.Latvian, "lv-LV" },
        { SystemLanguage.Lithuanian, "lt-LT" },
        { SystemLanguage.Norwegian, "no-NO" },
        { SystemLanguage.Polish, "pl-PL" },
        { SystemLanguage.Portuguese, "pt-PT" },
        { SystemLanguage.Romanian, "ro-RO" },
        { SystemLanguage.Russian, "ru-RU" },
        { SystemLanguage.SerboCroatian, "sr-RS" },
        { SystemLanguage.Slovak, "sk-SK" },
        { SystemLanguage.Slovenian, "sl-SI" },
        { SystemLanguage.Spanish, "es-ES" },
        { SystemLanguage.Swedish, "sv-SE" },
        { SystemLanguage.Thai, "th-TH" },
        { SystemLanguage.Turkish, "tr-TR" },
        { SystemLanguage.Ukrainian, "uk-UA" },
        { SystemLanguage.Vietnamese, "vi-VN" },
        { SystemLanguage.Unknown, "zz-US" }
    };


    /// <summary>
    /// logConversion compares steps by numeric value, so the order of values matters.
    /// CONVERSION_START_ROOM_1 has the same value 7 as SET_ITEM_2, so both report the same step and
    /// sending one blocks the other.
    /// </summary>
    public enum StatsConversions
    {
        PRESS_START = 1,
        TUTORIAL_STEP_1 = 2,
        TUTORIAL_STEP_2 = 3,
        TUTORIAL_STEP_3 = 4,
        TUTORIAL_STEP_4 = 5,
        FINISH_LEVEL_1 = 6,
        SET_ITEM_2 = 7,
        SET_ITEM_3 = 8,
        SET_ITEM_4 = 9,
        SET_ITEM_5 = 10,
        SET_ITEM_6 = 11,
        SET_ITEM_7 = 12,
        SET_ITEM_8 = 13,
        SET_ITEM_9 = 14,
        SET_ITEM_10 = 15,
        CONVERSION_START_ROOM_1 = SET_ITEM_2
    }

    /// <summary>
    /// Reuses the id stored under "myUID", or creates and stores a new GUID string on first run.
    /// </summary>
    public StatsManager()
    {
        m_strUID = PlayerPrefs.GetString("myUID", string.Empty);
        if (m_strUID == string.Empty)
        {
            Guid my_GUID = Guid.NewGuid();
            string my_UID = my_GUID.ToString();
            PlayerPrefs.SetString("myUID", my_UID);
            m_strUID = my_UID;
        }
    }

    public void logLogin()
    {
        WWWForm form = new WWWForm();

        string abT = getABT();

        // "NON" is sent when the stored group is empty.
        if (string.IsNullOrEmpty(abT))
        {
            abT = "NON";
        }

        form.AddField("ABT", abT);

        // Example: "Android OS 10 / API-29 (xyz)" loses its spaces and slashes to become
        // "AndroidOS10API-29(xyz)". It is then cut before "(" to "AndroidOS10API-29", which fits
        // the 20-character limit. Only a "(" after index 0 triggers the cut.
        string strOS = SystemInfo.operatingSystem.ToString();
        strOS = strOS.Replace(" ", string.Empty);
        strOS = strOS.Replace("/", string.Empty);
        int ind = strOS.IndexOf("(");
        if (ind > 0)
        {
            strOS = strOS.Substring(0, ind);
        }
        if (strOS.Length > 20)
        {
            strOS = strOS.Substring(0, 20);
        }

        form.AddField("OS", strOS);

        sendLogData(form, "hclogin");
    }

    public void logConversion()
    {
        
    }

    public void logLevelStart(int level)
    {
        WWWForm form = new WWWForm();

        form.AddField("Level", level.ToString());

        sendLogData(form, "hcattemptsbyuser");
    }

    public void logWinLevel(int level)
    {
        WWWForm form = new WWWForm();

        form.AddField("Level", level.ToString());

        sendLogData(form, "hcdata");
    }

    public void logLevelScores(int level, int stars, int scores)
    {
        WWWForm form = new WWWForm();

        form.AddField("Level", level.ToString());
        form.AddField("Stars", stars.ToString());
        form.AddField("Scores", scores.ToString());

        sendLogData(form, "hcavgstars");
    }

    public void logLevelDataLeft(int win, int level, int moves, int obj1, int obj2, int obj3, int obj4)
    {
        WWWForm form = new WWWForm();

        form.AddField("Win", win.ToString());   
        form.AddField("Level", level.ToString());
        form.AddField("Moves", moves.ToString());
		form.AddField("Obj1", obj1.ToString());		
		form.AddField("Obj2", obj2.ToString());		
		form.AddField("Obj3", obj3.ToString());		
		form.AddField("Obj4", obj4.ToString());

        sendLogData(form, "hcmlbyuser");
    }

    /// <summary>
    /// MaxLevel is sent with the same value as Level.
    /// </summary>
    public void logPurchaseCoins(int level, String itemName, int amount, int price)
    {
        WWWForm form = new WWWForm();

        form.AddField("Name", itemName);
        form.AddField("Amount", amount.ToString());
        form.AddField("Price", price.ToString());
        form.AddField("Level", level.ToString());
        form.AddField("MaxLevel", level.ToString());

        sendLogData(form, "hcpurchasev");
    }

    /// <summary>
    /// MaxLevel is sent with the same value as Level, as in logPurchaseCoins, but to a different
    /// handle.
    /// </summary>
    public void logAttemptPurchaseGems(int level, String itemName, int amount, int price)
    {
        WWWForm form = new WWWForm();

        form.AddField("Name", itemName);
        form.AddField("Amount", amount.ToString());
        form.AddField("Price", price.ToString());
        form.AddField("Level", level.ToString());
        form.AddField("MaxLevel", level.ToString());

        sendLogData(form, "hcpurchasetry");
    }

    /// <summary>
    /// Shared by the booster, move and life purchase wrappers, which differ only in how they build
    /// the item name; the price goes out in the Value field.
    /// </summary>
    void logPurchaseItem(int level, String name, int price)
    {
        WWWForm form = new WWWForm();

        form.AddField("Name", name);
        form.AddField("Level", level.ToString());
        form.AddField("MaxLevel", level.ToString());
        form.AddField("Value", price.ToString());

        sendLogData(form, "hcitem");
    }

    public void logPurchaseBoosters(int level, BoosterType type, int amount, int price)
    {
        // Example: amount 3 gives the booster type's enum name followed by "_3".
        String itemName = type.ToString() + "_" + amount.ToString();

        logPurchaseItem(level, itemName, price);
    }

    public void logPurchaseMoves(int level, int amount, int price, int attempt)
    {
        // Example: amount 5 on attempt 2 gives "Post_move_5_2".
        String itemName = "Post_move_" + amount.ToString() + "_" + attempt.ToString();

        logPurchaseItem(level, itemName, price);
    }

    public void logPurchaseLife(int level, int amount, int price)
    {
        // Example: amount 1 gives "Life_1".
        String itemName = "Life_" + amount.ToString();

        logPurchaseItem(level, itemName, price);
    }

    public void logUseBooster(int level, BoosterType type)
    {
        WWWForm form = new WWWForm();

        form.AddField("Name", type.ToString());
        form.AddField("Level", level.ToString());
        form.AddField("MaxLevel", level.ToString());

        sendLogData(form, "hcitemuse");
    }

    public void logAddFreeItem(int level, BoosterType type)
    {

    }

    public void logAddCoins()
    {

    }

    public void logSpendCoins()
    {

    }

    /// <summary>
    /// Sends only when step is above the stored step, then stores it. Example: with 3 stored,
    /// TUTORIAL_STEP_2 (3) is skipped, while TUTORIAL_STEP_3 (4) is sent and 4 is stored. A lower
    /// step that arrives after a higher one is never sent.
    /// </summary>
    public void logConversion(StatsConversions step)
    {
        if (PlayerPrefs.GetInt("StatsConversionStep", 0)< ((int)step))
        {
            WWWForm form = new WWWForm();

            String sStep = ((int)step).ToString();

            form.AddField("Step", sStep);

            sendLogData(form, "hcconversion");

            PlayerPrefs.SetInt("StatsConversionStep", ((int)step));
        }
    }

    private void sendLogData(WWWForm form, String handle)
    {
        String strID = getUserId();
        String strPlatform = getPlatform();
        String strVersion = getStatsVersion();
        String strCountry = getCountryName();

        // Placeholder values stand in for any helper result that is null.
        if (strID == null) strID = "ID";
        if (strPlatform == null) strPlatform = "platform";
        if (strVersion == null) strVersion = "version";
        if (strCountry == null) strCountry = "country";

        form.AddField("ID", strID);
        form.AddField("Platform", strPlatform);
        form.AddField("Version", strVersion);
        form.AddField("Country", strCountry);


        String strURL = @"http://" + SERVER_NAME + @"/" + handle + "/";

        UnityWebRequest www = UnityWebRequest.Post(strURL, form);
        www.Send();
    }

    /// <summary>
    /// Uses the same create-on-first-use step as the constructor, so an id cleared from PlayerPrefs
    /// is replaced with a new GUID rather than sent empty.
    /// </summary>
    public String getUserId()
    {
        String strGUID = PlayerPrefs.GetString("myUID", string.Empty);
        if (strGUID == string.Empty)
        {
            Guid my_GUID = Guid.NewGuid();
            string my_UID = my_GUID.ToString();
            PlayerPrefs.SetString("myUID", my_UID);
            strGUID = my_UID;
        }

        return strGUID;
    }

    /// <summary>
    /// Later events use the new id because sendLogData reads PlayerPrefs; m_strUID keeps its old
    /// value.
    /// </summary>
    public void setUserId(String strGUI)
    {
        PlayerPrefs.SetString("myUID", strGUI);
    }

    /// <summary>
    /// Platforms other than Android and iPhone, such as the editor, report "Platform".
    /// </summary>
    private String getPlatform()
    {
        String strPlatform = "Platform";
        if (Application.platform == RuntimePlatform.Android)
        {
            strPlatform = "GOOGLEPLAY";
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            strPlatform = "iOS";
        }

        return strPlatform;
    }

    private String getStatsVersion()
    {
        return "hc1.1.6";
    }

    private string ToCountryCode()
    {
        // TryGetValue sets countryCode to null on a miss, so the fallback has to be returned
        // explicitly.
        String countryCode = "zz-US";
        if (CountryCodes.TryGetValue(Application.systemLanguage, out countryCode))
        {
            return countryCode;
        }
        return "zz-US";
    }

    private String getCountryName()
    {
        return ToCountryCode();
    }

    /// <summary>
    /// Random.Range(0, 2) returns 0 or 1, because the int upper bound is exclusive, so groups split
    /// evenly between A and B. The choice is stored, so later calls return the same group.
    /// </summary>
    private String getABT()
    {
        String sABTestGroup = string.Empty;
        if (PlayerPrefs.HasKey("ABTestGroup"))
        {
            sABTestGroup = PlayerPrefs.GetString("ABTestGroup");
        }
        else
        {
            sABTestGroup = "A";
            int iRand = UnityEngine.Random.Range(0, 2);
            if (iRand == 1)
            {
                sABTestGroup = "B";
            }
            PlayerPrefs.SetString("ABTestGroup", sABTestGroup);
        }
        return sABTestGroup;
    }

    /// <summary>
    /// Returns the first 8 characters of the id, which for a generated GUID are its first hex
    /// group. A stored id shorter than 8 characters falls back to "12345678".
    /// </summary>
    public String getUIDView()
    {
        String strUIDView = "12345678";
        String strUIDFull = getUserId();
        if (strUIDFull.Length >= 8)
        {
            strUIDView = strUIDFull.Substring(0, 8);
        }
        return strUIDView;
    }
}
