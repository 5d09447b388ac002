// Stand-in for the native SDK bridge behind SDKManager: ads, store, Game Center, sharing, screen
// recording and analytics. Nothing native is here: each call prints what the SDK was asked, the store
// answers unpaid unless a test sets it to pay, and there is no recorder and no online configuration.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public static class SdkBridge
{
    // Product id to price text; empty unless a test fills it.
    public static Hashtable ProductPrices = new Hashtable();
    // Only a test sets this: a purchase then succeeds and the product counts as owned.
    public static bool PurchasesSucceed;
    static readonly List<string> owned = new List<string>();

    public static string[] ProductIds { get; private set; }

    public static void SDK_Init() => Say();

    public static void PAY_Init(string[] productIds)
    {
        ProductIds = productIds;
        Say(string.Join(" ", productIds));
    }

    public static Hashtable PAY_GetAllProductPrice() => ProductPrices;

    public static void PAY_PurchaseNonConsumableProduct(string productKey, Action<bool, object> callback) => Purchase(productKey, callback);

    public static void PAY_PurchaseConsumableProduct(string productKey, Action<bool, object> callback) => Purchase(productKey, callback);

    public static void PAY_ResortProduct(Action<List<string>> callback)
    {
        Say(string.Join(" ", owned));
        callback(new List<string>(owned));
    }

    public static bool AD_CanPlayAd() => true;

    // The video is always watched to the end.
    public static void AD_PlayAd(Action<int> callback)
    {
        Say();
        callback(1);
    }

    public static void AD_ShowInterstitial() => Say("an interstitial is shown");

    public static void UM_Event(string key) => Say(key);

    public static string UM_GetConfigParamForKey(string key) => "";

    public static bool GC_IsSupport() => false;

    public static void GC_Init() => Say();

    public static void GC_ShowLeaderboard() => Say();

    public static void GC_ShowAchievements() => Say();

    public static void GC_ReportGameScore(long score, string leaderboardId) => Say(score + " to " + leaderboardId);

    public static void DF_ShareWithPic(string msg, string url, string picPath) => Say(msg + " | " + url + " | " + picPath);

    public static bool EP_IsSupport() => false;

    public static bool EP_FaceCamIsSupport() => false;

    public static bool EP_IsRecording() => false;

    public static bool EP_FaceCamIsRecordingPermissionGranted() => false;

    public static bool EP_FaceCamIsSessionRunning() => false;

    public static void EP_StartRecord() => Say();

    public static void EP_StopRecord() => Say();

    public static void EP_ShowMainPage() => Say();

    public static void EP_OpenFaceCamera() => Say();

    public static void EP_CloseFaceCamera() => Say();

    public static void EP_ShowSharingModal() => Say();

    public static void EP_FaceCamRequestRecordingPermission() => Say();

    public static void EP_SetMetadata(string key, object value) => Say(key + " = " + value);

    static void Purchase(string productKey, Action<bool, object> callback)
    {
        Say(productKey + (PurchasesSucceed ? ": paid" : ": refused, not paid"), "PAY_Purchase");
        if (PurchasesSucceed) owned.Add(productKey);
        callback(PurchasesSucceed, productKey);
    }

    static void Say(string detail = "", [CallerMemberName] string call = "") => Debug.Log("SdkBridge." + call + (detail == "" ? "" : ": " + detail));
}
