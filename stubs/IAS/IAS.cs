// Stand-in for the client of the maker's in-house advert service (IAS): no server is asked. A frame after an advert
// is asked for, OnAdReceived brings a blank texture of the asked size and the address that the scene gives m_adUrl.
using System;
using System.Collections;
using MELRATEC.Enums;
using MELRATEC.Events;
using UnityEngine;

public class IAS : MonoBehaviour
{
    public static IAS Instance;
    public static event EventHandler<EventAdArgs> OnAdReceived;

    [SerializeField]
    private string m_adUrl;

    void Awake()
    {
        if (Instance == null) Instance = this;
    }

    public IEnumerator GetAdvert(AdSize size)
    {
        return GetAdvert(null, size);
    }

    public IEnumerator GetAdvert(string id, AdSize size)
    {
        yield return null;
        Texture2D image = size == AdSize.Square ? new Texture2D(512, 512) : new Texture2D(320, 50);
        if (OnAdReceived != null) OnAdReceived(this, new EventAdArgs(image, new AdInfo { AdUrl = m_adUrl }));
    }
}

namespace MELRATEC.Events
{
    public class AdInfo
    {
        public string AdUrl;
    }

    public class EventAdArgs : EventArgs
    {
        public EventAdArgs(Texture2D image, AdInfo adInfo)
        {
            Image = image;
            AdInfo = adInfo;
        }

        public Texture2D Image { get; private set; }
        public AdInfo AdInfo { get; private set; }
    }
}
