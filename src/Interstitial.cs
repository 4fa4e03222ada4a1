/*
 * Requests an interstitial ad load through AdmobAd when the object awakes.
 */
using UnityEngine;


public class Interstitial : MonoBehaviour
{
    void Awake()
    {
        AdmobAd.Instance().LoadInterstitialAd(true);
    }
}
