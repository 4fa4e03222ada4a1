/*
 * Requests a square in-house advert from the IAS component at start and whenever scene 0 loads.
 * When IAS raises OnAdReceived, it puts the image on the object tagged AdvertContainer and makes a
 * click on it open the ad's URL.
 */
using UnityEngine;
using MELRATEC.Enums;
using MELRATEC.Events;


public class InHouseAdvert : MonoBehaviour
{
    [SerializeField]
    private IAS m_IAS;


    void OnEnable()
    {
        // OnAdReceived is static, so the handler is removed in OnDisable to stop calls to a
        // disabled instance.
        IAS.OnAdReceived += HandleOnAdReceived;
    }

    void OnDisable()
    {
        IAS.OnAdReceived -= HandleOnAdReceived;
    }


    void Start()
    {
        StartCoroutine(m_IAS.GetAdvert("1", AdSize.Square));
    }


    void OnLevelWasLoaded(int levelIndex)
    {
        if (levelIndex == 0)
        {
            StartCoroutine(m_IAS.GetAdvert("1", AdSize.Square));
        }
    }


    void HandleOnAdReceived(object sender, EventAdArgs e)
    {
        // Looked up on every ad, so a container in a newly loaded scene is found; without it, or
        // without both UITexture and UIButton on it, the ad is dropped.
        GameObject advertContainer = GameObject.FindGameObjectWithTag("AdvertContainer");

        if (advertContainer == null)
        {
            return;
        }

        UITexture adTexture = advertContainer.GetComponent<UITexture>();
        UIButton adButton = advertContainer.GetComponent<UIButton>();

        if (adTexture == null || adButton == null)
        {
            return;
        }


        adTexture.mainTexture = e.Image;
        adTexture.ResizeCollider();

        // Clearing first leaves exactly one click handler, which opens the URL of the most recent
        // ad.
        adButton.onClick.Clear();
        adButton.onClick.Add(new EventDelegate(() =>
        {
            Application.OpenURL(e.AdInfo.AdUrl);
        }));
    }

    /// <summary>
    /// Returns the scale at which the texture covers the given fraction of the screen area. The
    /// argument is a plain multiplier, e.g. 0.1 for a 200x200 texture on a 1000x800 screen gives
    /// sqrt(80000/40000) ≈ 1.41.
    /// </summary>
    private float CalculateScalingFactor(Texture2D texture, float desiredSizeInPercentOfScreenSurface)
    {
        float screenSize = Screen.width * Screen.height;
        float textureSize = texture.width * texture.height;
        return Mathf.Sqrt((desiredSizeInPercentOfScreenSurface * screenSize) / textureSize);
    }
}
