using System;
using UnityEngine;

/// <summary>
/// PlayerPrefs助手类
/// 使用教程： 先SetPrivateKey(),然后再调用存取函数，比如说：
/// PlayerPrefabTool.SetPrivateKey("your_key")
/// PlayerPrefabTool.SetInt("GAMEDAY",1)
/// PlayerPrefabTool.GetInt("GAMEDAY")
/// PlayerPrefabTool.GetString("APPKEY")
/// </summary>

public class PlayerPrefabTool
{
    /// <summary>
    /// Salt appended to every value before hashing. It must be set before any Set or Get call, or
    /// CheckKey throws.
    /// </summary>
    private static string PRIVATE_KEY;

    /// <summary>
    /// SetPrivateKey
    /// </summary>
    /// <param name="key">Key.</param>
    public static void SetPrivateKey(string key)
    {
        PRIVATE_KEY = key;
    }

    /// <summary>
    /// Returns 32 lowercase hex characters (16 MD5 bytes, dashes removed). GetSavedData depends on
    /// this fixed length.
    /// </summary>
    private static string MD5Encode(string data)
    {
        System.Security.Cryptography.MD5CryptoServiceProvider md5CSP = new System.Security.Cryptography.MD5CryptoServiceProvider();
        byte[] btValue = md5CSP.ComputeHash(System.Text.Encoding.UTF8.GetBytes(data));
        string md5Str = System.BitConverter.ToString(btValue);
        md5Str = md5Str.Replace("-", string.Empty).ToLower();
        return md5Str;
    }

    private static void CheckKey()
    {
        if (string.IsNullOrEmpty(PRIVATE_KEY))
        {
            throw new Exception("You need call 'PlayerPrefabTool.SetPrivateKey(\"you_key\");' before any other operate!");
        }
    }

    /// <summary>
    /// Sets the string.
    /// </summary>
    /// <param name="key">Key.</param>
    /// <param name="value">Value.</param>
    public static void SetString(string key, string value = "")
    {
        CheckKey();

        // A null or empty value deletes the key instead of storing it, so a later GetString
        // returns its default.
        if (string.IsNullOrEmpty(value))
        {
            PlayerPrefs.DeleteKey(key);
        }
        else
        {
            // Stored form is value + "_" + hash of (value + key). For example, value "5" is saved
            // as "5_" followed by 32 hex characters.
            PlayerPrefs.SetString(key, value + "_" + MD5Encode(value + PRIVATE_KEY));
        }
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Sets the float.
    /// </summary>
    /// <param name="key">Key.</param>
    /// <param name="value">Value.</param>
    public static void SetFloat(string key, float value)
    {
        CheckKey();

        // The number is written and read back (Single.Parse) in the invariant culture, so a save
        // reads the same under any locale.
        string text = value.ToString(System.Globalization.CultureInfo.InvariantCulture);
        PlayerPrefs.SetString(key, text + "_" + MD5Encode(text + PRIVATE_KEY));
        PlayerPrefs.Save();
    }
    /// <summary>
    /// Sets the int.
    /// </summary>
    /// <param name="key">Key.</param>
    /// <param name="value">Value.</param>
    public static void SetInt(string key, int value)
    {
        CheckKey();

        PlayerPrefs.SetString(key, value + "_" + MD5Encode(value + PRIVATE_KEY));
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Gets the float.
    /// </summary>
    /// <returns>The float.</returns>
    /// <param name="key">Key.</param>
    /// <param name="defaultValue">Default value.</param>
    public static float GetFloat(string key, float defaultValue = 0.0f)
    {
        CheckKey();

        // A missing key returns the default silently. Only a present entry that fails the check
        // logs a warning.
        if (!PlayerPrefs.HasKey(key))
        {
            return defaultValue;
        }

        string str;
        if (GetSavedData(key, out str))
        {
            return System.Single.Parse(str, System.Globalization.CultureInfo.InvariantCulture);
        }
        else
        {
            Debug.LogWarning("Invalid data!!! key=" + key);
            return defaultValue;
        }
    }

    /// <summary>
    /// Gets the int.
    /// </summary>
    /// <returns>The int.</returns>
    /// <param name="key">Key.</param>
    /// <param name="defaultValue">Default value.</param>
    public static int GetInt(string key, int defaultValue = 0)
    {
        CheckKey();

        if (!PlayerPrefs.HasKey(key))
        {
            return defaultValue;
        }
        string str;
        if (GetSavedData(key, out str))
        {
            return System.Int32.Parse(str);
        }
        else
        {
            Debug.LogWarning("Invalid data!!! key=" + key);
            return defaultValue;
        }
    }

    /// <summary>
    /// Gets the string.
    /// </summary>
    /// <returns>The string.</returns>
    /// <param name="key">Key.</param>
    /// <param name="defaultValue">Default value.</param>
    public static string GetString(string key, string defaultValue = "")
    {
        CheckKey();

        if (!PlayerPrefs.HasKey(key))
        {
            return defaultValue;
        }

        string str;
        if (GetSavedData(key, out str))
        {
            return str;
        }
        else
        {
            Debug.LogWarning("Invalid data!!! key=" + key);
            return defaultValue;
        }
    }

    /// <summary>
    /// Has the key.
    /// </summary>
    /// <returns><c>true</c>, if key was hased, <c>false</c> otherwise.</returns>
    /// <param name="key">Key.</param>
    public static bool HasKey(string key)
    {
        return PlayerPrefs.HasKey(key);
    }

    /// <summary>
    /// Deletes the key.
    /// </summary>
    /// <param name="key">Key.</param>
    public static void DeleteKey(string key)
    {
        // Unlike the setters, this does not call PlayerPrefs.Save and needs no private key.
        PlayerPrefs.DeleteKey(key);
    }

    /// <summary>
    /// Gets the saved data.
    /// </summary>
    /// <returns><c>true</c>, if saved data was gotten, <c>false</c> otherwise.</returns>
    /// <param name="key">Key.</param>
    public static bool GetSavedData(string key, out string value)
    {
        value = string.Empty;
        bool ret = false;
        if (PlayerPrefs.HasKey(key))
        {
            string str = PlayerPrefs.GetString(key);
            // The entry must be longer than 33 characters (separator plus 32-character hash,
            // leaving at least one value character). The split is measured from the end, so values
            // may contain underscores.
            if (str.Length > 33 && str.Substring(str.Length - 33, 1).Equals("_"))
            {
                string check = str.Substring(str.Length - 32, 32);
                value = str.Substring(0, str.Length - 33);
                string othercheck = MD5Encode(value + PRIVATE_KEY);
                // The out value is filled even when the hash does not match, so callers must check
                // the return value.
                ret = othercheck.Equals(check);
            }
        }
        return ret;
    }

}
