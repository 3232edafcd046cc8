// Stand-in for an Android phone running the native SDK layer: the current activity that
// AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic("currentActivity") returns, and
// UnityPlayer.UnitySendMessage for the messages native code sends back. Each call is printed as
// "device: NAME(ARGS)" and answered plainly; ads, store, leaderboard and cloud are not rebuilt.
using System;
using System.IO;
using System.Linq;
using UnityEngine;

public static class AndroidDevice
{
    /// <summary>The device's own settings, on as a phone starts.</summary>
    public static bool MusicEnabled = true, SfxEnabled = true;
    static bool rewardedVideoLoaded;
    static bool removeAdsPaid;

    static string UserStateFile { get { return Path.Combine(PlayerPrefs.Folder, "device-userstate.json"); } }

    /// <summary>Marks remove-ads paid, as only a test may; the store then answers purchases.</summary>
    public static void SetRemoveAdsPaidForTest(bool paid) { removeAdsPaid = paid; }

    public static void Reset() { MusicEnabled = SfxEnabled = true; rewardedVideoLoaded = removeAdsPaid = false; }

    /// <summary>Delivers a native message as Unity does: SendMessage on the active object of that name.</summary>
    public static void UnitySendMessage(string objectName, string methodName, string message)
    {
        GameObject target = GameObject.Find(objectName);
        if (target) target.SendMessage(methodName, message);
    }

    public static object Call(string method, object[] args)
    {
        Console.WriteLine("device: " + method + "(" + string.Join(", ", args.Select(a => a is string ? "\"" + a + "\"" : a)) + ")");
        switch (method)
        {
            case "fetchRewardedVideo": rewardedVideoLoaded = true; return null;
            case "showRewardedVideo": rewardedVideoLoaded = false; return null;
            case "isRewardedVideoLoaded": return rewardedVideoLoaded;
            case "getMusicEnabled": return MusicEnabled;
            case "getSfxEnabled": return SfxEnabled;
            case "getDeviceUdidHash": return SystemInfo.deviceUniqueIdentifier;
            case "commitUserState":
                Directory.CreateDirectory(PlayerPrefs.Folder);
                File.WriteAllText(UserStateFile, (string)args[0]);
                return null;
            case "readUserState": return File.Exists(UserStateFile) ? File.ReadAllText(UserStateFile) : null;
            case "buyRemoveAdsInAppPurchase":
            case "restoreInAppPurchases":
                // The store answers unpaid: nothing comes back unless a test marked it paid.
                if (removeAdsPaid) UnitySendMessage("NativeInterface", "_HideRemoveAdsIAPButton", "");
                return null;
            default: return null;
        }
    }
}
