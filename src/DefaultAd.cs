/*
 * Acts as a fallback ad: OnAdClicked opens a store link chosen by Application.platform.
 */
using UnityEngine;


public class DefaultAd : MonoBehaviour
{
    const string AMAZON_LINK = "amzn://apps/android?s=Example%20Games";
    const string GOOGLE_PLAY_LINK = "https://play.google.com/store/apps/developer?id=Example+Games";
    const string ITUNES_LINK = "https://itunes.apple.com/us/artist/example-games/id000000000";
    const string WINDOWS_PHONE_LINK = "http://www.windowsphone.com/en-GB/store/publishers?publisherId=Example%20Games";

    
    /// <summary>
    /// Inspector switch for Android builds: true opens AMAZON_LINK and false opens
    /// GOOGLE_PLAY_LINK; it is ignored on other platforms.
    /// </summary>
    [SerializeField]
    private bool m_isAmazon = false;


    /// <summary>
    /// Public so a UI event can call it; on any platform other than Android, iPhone or WP8,
    /// including the editor, nothing is opened.
    /// </summary>
    public void OnAdClicked()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            if (m_isAmazon)
            {
                Application.OpenURL(AMAZON_LINK);
            }
            else
            {
                Application.OpenURL(GOOGLE_PLAY_LINK);
            }
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            Application.OpenURL(ITUNES_LINK);
        }
        else if (Application.platform == RuntimePlatform.WP8Player)
        {
            Application.OpenURL(WINDOWS_PHONE_LINK);
        }
    }
}
