// Stand-in for the AdMob plugin, an ad service: no ad is fetched or drawn. An interstitial arrives at once when
// asked for, and showing a loaded one presents it, dismisses it and uses it up, each step raised as the plugin's event.
using System;
using UnityEngine;

public class AdmobAd
{
    static AdmobAd instance;
    bool interstitialLoaded;

    public static AdmobAd Instance()
    {
        if (instance == null) instance = new AdmobAd();
        return instance;
    }

    public void LoadInterstitialAd(bool isHidden)
    {
        interstitialLoaded = true;
        AdmobAdAgent.ReceiveInterstitial();
    }

    public void ShowInterstitialAd()
    {
        if (!interstitialLoaded) return;
        interstitialLoaded = false;
        AdmobAdAgent.PresentInterstitial();
        AdmobAdAgent.DismissInterstitial();
    }
}

// The plugin's events; the Receive, Fail, Present and Dismiss calls stand for the native side's callbacks.
public static class AdmobAdAgent
{
    public static event Action OnReceiveAd;
    public static event Action<string> OnFailedToReceiveAd;
    public static event Action OnPresentScreen;
    public static event Action OnDismissScreen;
    public static event Action OnLeaveApplication;
    public static event Action OnReceiveAdInterstitial;
    public static event Action<string> OnFailedToReceiveAdInterstitial;
    public static event Action OnPresentScreenInterstitial;
    public static event Action OnDismissScreenInterstitial;
    public static event Action OnLeaveApplicationInterstitial;
    public static event Action OnAdShown;
    public static event Action OnAdHidden;

    // Keeps the first object through scene loads and destroys its later copies.
    public static void RetainGameObject(ref bool instanceFound, GameObject gameObject)
    {
        if (instanceFound)
        {
            UnityEngine.Object.Destroy(gameObject);
            return;
        }
        instanceFound = true;
        UnityEngine.Object.DontDestroyOnLoad(gameObject);
    }

    public static void ReceiveInterstitial() { if (OnReceiveAdInterstitial != null) OnReceiveAdInterstitial(); }
    public static void FailInterstitial(string error) { if (OnFailedToReceiveAdInterstitial != null) OnFailedToReceiveAdInterstitial(error); }
    public static void PresentInterstitial() { if (OnPresentScreenInterstitial != null) OnPresentScreenInterstitial(); }
    public static void DismissInterstitial() { if (OnDismissScreenInterstitial != null) OnDismissScreenInterstitial(); }
}
