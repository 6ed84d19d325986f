/*
 * Merges JSON configuration files from Resources into one key/value table and serves typed lookups
 * from it for the rest of the program. A second table, tempConfig, overrides that base table key
 * by key. bookConfig holds entries that are copied into tempConfig and restored there whenever
 * tempConfig is reset. Every method that changes the overrides posts "BBConfigDidUpdate" so
 * observers can re-read values. The first access to the static instance loads the root
 * configuration and keeps the object across scene loads. Start seeds default player settings into
 * PlayerPrefs and logs them.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class BBConfigManager : MonoBehaviour
{
    public bool isNook;
    public bool isAmazon;

    private static BBConfigManager sharedInstance = null;

    /// <summary>
    /// Finds the scene object lazily on first use, then loads the root config before marking the
    /// object persistent. If no object exists it returns null without caching, so a later access
    /// after one is instantiated still finds it.
    /// </summary>
    public static BBConfigManager instance
    {
        get
        {
            // Instance required for the first time, we look for it
            if (sharedInstance == null)
            {
                sharedInstance = FindObjectOfType(typeof(BBConfigManager)) as BBConfigManager;

                // Object not found
                if (sharedInstance == null)
                {
                    Debug.Log("Could not locate a BBConfigManager object. You have to have exactly one BBConfigManager in the scene.");
                    return null;
                }

                sharedInstance.loadRootConfig();

                DontDestroyOnLoad(sharedInstance.gameObject);
            }

            return sharedInstance;
        }

    }

    /// <summary>
    /// Each setting is written only when its key is absent, so values the player already chose
    /// survive restarts.
    /// </summary>
    public void Start()
    {
        // If values in PlayerPrefs have not yet been initialized:
        if (!PlayerPrefs.HasKey("BBSkipIntro"))
        {
            PlayerPrefs.SetInt("BBSkipIntro", 0);
        }

        if (!PlayerPrefs.HasKey("BBRandomizeSectionNumbersKey"))
        {
            PlayerPrefs.SetInt("BBRandomizeSectionNumbersKey", 1);
        }

        if (!PlayerPrefs.HasKey("BBSoundEffectsOn"))
        {
            PlayerPrefs.SetInt("BBSoundEffectsOn", 1);
        }

        if (!PlayerPrefs.HasKey("BBMusicOn"))
        {
            PlayerPrefs.SetInt("BBMusicOn", 1);
        }
        if (!PlayerPrefs.HasKey("BBQuickdiceOn"))
        {
            PlayerPrefs.SetInt("BBQuickdiceOn", 0);
        }

        if (!PlayerPrefs.HasKey("BBCheatModeOn"))
        {
            PlayerPrefs.SetInt("BBCheatModeOn", 0);
        }

        if (!PlayerPrefs.HasKey("BBFontSize"))
        {
            PlayerPrefs.SetFloat("BBFontSize", 10.0f);
        }

        if (!PlayerPrefs.HasKey("BBShowBackButtons"))
        {
            PlayerPrefs.SetInt("BBShowBackButtons", 1);
        }

        // Reading instance here triggers loadRootConfig if nothing has yet; this override
        // reapplies on every start, even if the player turned randomizing back on.
        if (instance.boolForKey("forceRandomSectionsOff"))
        {
            PlayerPrefs.SetInt("BBRandomizeSectionNumbersKey", 0);
        }

        // Six of the settings are logged as one "Settings" event, each value turned into a string,
        // for example font size 10 as "10".
        Dictionary<string, string> data = new Dictionary<string, string>();
        data.Add("BBCheatModeOn", "" + PlayerPrefs.GetInt("BBCheatModeOn"));
        data.Add("BBSkipIntro", "" + PlayerPrefs.GetInt("BBSkipIntro"));
        data.Add("BBSoundEffectsOn", "" + PlayerPrefs.GetInt("BBSoundEffectsOn"));
        data.Add("BBMusicOn", "" + PlayerPrefs.GetInt("BBMusicOn"));
        data.Add("BBQuickdiceOn", "" + PlayerPrefs.GetInt("BBQuickdiceOn"));
        data.Add("BBFontSize", "" + PlayerPrefs.GetFloat("BBFontSize"));

        BBMetricsController.logEvent("Settings", data);
    }

    /// <summary>
    /// Base values from the loaded JSON files; the getters fall back to this table only when
    /// tempConfig lacks the key.
    /// </summary>
    public Hashtable configuration = new Hashtable();
    /// <summary>
    /// Overrides checked first by every getter and by containsKey.
    /// </summary>
    public Hashtable tempConfig = new Hashtable();
    /// <summary>
    /// Never read by the getters directly; its entries reach lookups only through tempConfig.
    /// </summary>
    public Hashtable bookConfig = new Hashtable();
    public BBConfigManager() { }

    /// <summary>
    /// Guards loadRootConfig so the root files are decoded only once per object.
    /// </summary>
    bool didLoadRoot = false;

    /// <summary>
    /// Notifies only if something was removed. Book values already copied into tempConfig stay
    /// there until resetTempConfig runs.
    /// </summary>
    public void resetBookConfig()
    {
        bool didDelete = false;
        if (bookConfig.Count > 0)
        {
            didDelete = true;
        }

        bookConfig.Clear();

        if (didDelete == true)
        {
            if (BBNotificationServer.instance != null)
            {
                BBNotificationServer.instance.postNotification("BBConfigDidUpdate");
            }
        }
    }

    /// <summary>
    /// If overrides were cleared and no book entries exist, observers are notified directly.
    /// Otherwise the else branch copies bookConfig back into tempConfig and notifies through
    /// addTempConfigEntries, even when nothing was cleared.
    /// </summary>
    public void resetTempConfig()
    {
        bool didDelete = false;
        if (tempConfig.Count > 0)
        {
            didDelete = true;
        }

        tempConfig.Clear();

        if (didDelete == true && bookConfig.Count == 0 && BBNotificationServer.instance != null)
        {
            BBNotificationServer.instance.postNotification("BBConfigDidUpdate");
        }
        else
        {
            //calling addTempConfigEntries send updated notification
            addTempConfigEntries(bookConfig);
        }
    }

    /// <summary>
    /// Writing each entry to both tables makes it effective at once and lets resetTempConfig
    /// restore it later. The notification is posted even for an empty table.
    /// </summary>
    public void addBookConfigEntries(Hashtable newEntries)
    {
        foreach (string key in newEntries.Keys)
        {
            bookConfig[key] = newEntries[key];
            tempConfig[key] = newEntries[key];
        }
        if (BBNotificationServer.instance != null)
        {
            BBNotificationServer.instance.postNotification("BBConfigDidUpdate");
        }
    }

    /// <summary>
    /// Later calls overwrite earlier values key by key; nothing is removed.
    /// </summary>
    public void addTempConfigEntries(Hashtable newEntries)
    {
        foreach (string key in newEntries.Keys)
        {
            tempConfig[key] = newEntries[key];
        }
        if (BBNotificationServer.instance != null)
        {
            BBNotificationServer.instance.postNotification("BBConfigDidUpdate");
        }
    }

    /// <summary>
    /// bookConfig is not consulted; book entries count only after they are copied into tempConfig.
    /// </summary>
    public bool containsKey(string key)
    {
        if (tempConfig.Contains(key))
        {
            return true;
        }
        else if (configuration.Contains(key))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Splits on commas without trimming, so "a, b" gives "a" and " b". A missing key gives null
    /// rather than an empty array.
    /// </summary>
    public string[] stringArrayForKey(string key)
    {
        Hashtable searchHash = configuration;
        if (tempConfig.Contains(key))
        {
            searchHash = tempConfig;
        }

        if (searchHash == null)
        {
            return null;
        }
        if (!searchHash.Contains(key))
        {
            return null;
        }
        string word = searchHash[key] as string;
        string[] stringArray = word.Split(","[0]);

        return stringArray;
    }

    public string stringForKey(string key)
    {
        Hashtable searchHash = configuration;
        if (tempConfig.Contains(key))
        {
            searchHash = tempConfig;
        }

        if (searchHash == null)
        {
            return null;
        }
        if (!searchHash.Contains(key))
        {
            return null;
        }
        return searchHash[key] as string;
    }

    /// <summary>
    /// Drops everything from the last dot on, so "icons/sword.png" gives "icons/sword" and "a.b.c"
    /// gives "a.b". A value with no dot comes back unchanged.
    /// </summary>
    public string atlasKeyForKey(string key)
    {
        string myKey = stringForKey(key);
        if (myKey == null)
        {
            return myKey;
        }
        int index = myKey.LastIndexOf('.');
        if (index < 0)
        {
            return myKey;
        }
        return myKey.Substring(0, index);
    }

    /// <summary>
    /// Numbers decoded from JSON arrive as double and are truncated toward zero, so 3.9 gives 3.
    /// Any other value goes through int.Parse as a string. A missing key gives 0, which cannot be
    /// told apart from a stored 0.
    /// </summary>
    public int intForKey(string key)
    {
        Hashtable searchHash = configuration;
        if (tempConfig.Contains(key))
        {
            searchHash = tempConfig;
        }

        if (searchHash == null)
        {
            return 0;
        }
        if (!searchHash.Contains(key))
        {
            return 0;
        }
        if (searchHash[key].GetType() == typeof(double))
        {
            double d = (double)searchHash[key];
            return (int)d;
        }
        return int.Parse(searchHash[key] as string);
    }

    /// <summary>
    /// Same lookup as intForKey. Strings are parsed with the invariant culture, so "1.5" works
    /// regardless of device locale.
    /// </summary>
    public float floatForKey(string key)
    {
        Hashtable searchHash = configuration;
        if (tempConfig.Contains(key))
        {
            searchHash = tempConfig;
        }
        if (searchHash == null)
        {
            return 0.0f;
        }
        if (!searchHash.Contains(key))
        {
            return 0.0f;
        }
        if (searchHash[key].GetType() == typeof(double))
        {
            double d = (double)searchHash[key];
            return (float)d;
        }
        return float.Parse(searchHash[key] as string, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// There is no Contains check here; the Hashtable indexer yields null for a missing key, which
    /// leads to Vector3.zero. The value needs at least three comma-separated numbers, for example
    /// "1,2.5,0" gives (1, 2.5, 0).
    /// </summary>
    public Vector3 vector3ForKey(string key)
    {
        Hashtable searchHash = configuration;
        if (tempConfig.Contains(key))
        {
            searchHash = tempConfig;
        }
        if (searchHash == null)
        {
            return Vector3.zero;
        }
        Vector3 vector = Vector3.zero;
        string word = searchHash[key] as string;
        if (word == null)
        {
            return Vector3.zero;
        }
        string[] stringArray = word.Split(","[0]);
        vector.x = float.Parse(stringArray[0], CultureInfo.InvariantCulture);
        vector.y = float.Parse(stringArray[1], CultureInfo.InvariantCulture);
        vector.z = float.Parse(stringArray[2], CultureInfo.InvariantCulture);
        return vector;
    }

    /// <summary>
    /// The return type is Vector3, so the Vector2 converts implicitly with z = 0. Surrounding
    /// braces are trimmed first, so "{3.5,2}" gives (3.5, 2, 0).
    /// </summary>
    public Vector3 vector2ForKey(string key)
    {
        Hashtable searchHash = configuration;
        if (tempConfig.Contains(key))
        {
            searchHash = tempConfig;
        }
        if (searchHash == null)
        {
            return Vector2.zero;
        }
        Vector2 vector = Vector2.zero;
        string word = searchHash[key] as string;
        if (word == null)
        {
            return Vector2.zero;
        }
        word = word.Trim(new char[] { '{', '}' });
        string[] stringArray = word.Split(","[0]);
        vector.x = float.Parse(stringArray[0], CultureInfo.InvariantCulture);
        vector.y = float.Parse(stringArray[1], CultureInfo.InvariantCulture);
        return vector;
    }

    /// <summary>
    /// Each component above 1 is read as 0 to 255 and divided, so "255,128,0" gives roughly (1,
    /// 0.502, 0, 1). A component of exactly 1 stays 1, so "1,1,1" is white. A missing key gives
    /// white, and alpha is 1 when only three parts are present.
    /// </summary>
    public Color colorForKey(string key)
    {
        Hashtable searchHash = configuration;
        if (tempConfig.Contains(key))
        {
            searchHash = tempConfig;
        }
        Color color = Color.white;
        if (searchHash == null)
        {
            return color;
        }
        string word = searchHash[key] as string;
        if (word == null)
        {
            return color;
        }
        string[] stringArray = word.Split(","[0]);

        if (float.Parse(stringArray[0], CultureInfo.InvariantCulture) > 1.0f)
        {
            color.r = float.Parse(stringArray[0], CultureInfo.InvariantCulture) / 255.0f;
        }
        else
        {
            color.r = float.Parse(stringArray[0], CultureInfo.InvariantCulture);
        }

        if (float.Parse(stringArray[1], CultureInfo.InvariantCulture) > 1.0f)
        {
            color.g = float.Parse(stringArray[1], CultureInfo.InvariantCulture) / 255.0f;
        }
        else
        {
            color.g = float.Parse(stringArray[1], CultureInfo.InvariantCulture);
        }

        if (float.Parse(stringArray[2], CultureInfo.InvariantCulture) > 1.0f)
        {
            color.b = float.Parse(stringArray[2], CultureInfo.InvariantCulture) / 255.0f;
        }
        else
        {
            color.b = float.Parse(stringArray[2], CultureInfo.InvariantCulture);
        }
        if (stringArray.Length > 3)
        {
            if (float.Parse(stringArray[3], CultureInfo.InvariantCulture) > 1.0f)
            {
                color.a = float.Parse(stringArray[3], CultureInfo.InvariantCulture) / 255.0f;
            }
            else
            {
                color.a = float.Parse(stringArray[3], CultureInfo.InvariantCulture);
            }
        }
        else
        {
            color.a = 1.0f;
        }

        return color;
    }

    /// <summary>
    /// Only the exact string "YES" is true; "yes", a missing key or a non-string value all give
    /// false.
    /// </summary>
    public bool boolForKey(string key)
    {
        Hashtable searchHash = configuration;
        if (tempConfig.Contains(key))
        {
            searchHash = tempConfig;
        }

        if (searchHash == null)
        {
            return false;
        }
        string val = searchHash[key] as string;
        if (val == "YES")
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Prints overrides, then book entries, then base values, each group with its own prefix.
    /// </summary>
    public void dumpConfig()
    {
        foreach (string str in tempConfig.Keys)
        {
            print("TEMP:" + str + " -> " + tempConfig[str]);
        }

        foreach (string str in bookConfig.Keys)
        {
            print("BOOK:" + str + " -> " + bookConfig[str]);
        }

        foreach (string str in configuration.Keys)
        {
            print(str + " -> " + configuration[str]);
        }
    }

    //Load explicit file
    public void loadConfig(TextAsset configFile)
    {
        // Merges into the base table, overwriting matching keys, so tempConfig overrides still
        // take precedence.
        Hashtable mydata = (Hashtable)BBJSONParser.JsonDecode(configFile.text);
        foreach (string key in mydata.Keys)
        {
            configuration[key] = mydata[key];
        }
    }

    /// <summary>
    /// The root file lists the other files to load. Files listed later overwrite keys from earlier
    /// ones, and the desktop file is merged last, so its keys win.
    /// </summary>
    public void loadRootConfig()
    {
        if (didLoadRoot == true)
        {
            return;
        }
        didLoadRoot = true;
        //Load file that has the list of config files to load
        TextAsset textAsset = Resources.Load("Config/UnityConfig") as TextAsset;
        // This assignment replaces the table outright rather than merging into it. Because of the
        // guard, that happens only on the first call.
        configuration = (Hashtable)BBJSONParser.JsonDecode(textAsset.text);
        ArrayList configArray = configuration["unityConfigFiles"] as ArrayList;
        foreach (string configFileName in configArray)
        {
            loadConfigWithName(configFileName);
        }
        loadConfigWithName(configuration["unityDesktopConfigFile"].ToString());
        if (!PlayerPrefs.HasKey("BBFontSize"))
        {
            // The default font size is taken from config only when no preference exists. Start
            // seeds 10.0 under the same condition, so whichever runs first sets the value.
            PlayerPrefs.SetFloat("BBFontSize", float.Parse(configuration["desktopDefaultFont"].ToString()));
        }
    }

    //Search for config file (name only)
    public void loadConfigWithName(string configName)
    {
        // The name is relative to Resources/Config and, as Resources.Load requires, has no file
        // extension.
        TextAsset config = Resources.Load("Config/" + configName) as TextAsset;
        loadConfigFromTextAsset(config);
    }

    //Load from Config Directory
    public void loadConfigFromTextAsset(TextAsset config)
    {
        // The decoded root must be a JSON object, since the result is cast to Hashtable; its keys
        // overwrite the same keys in the base table.
        Hashtable mydata = (Hashtable)BBJSONParser.JsonDecode(config.text);

        foreach (string key in mydata.Keys)
        {
            configuration[key] = mydata[key];
        }
    }
}
