/*
 * Holds inspector settings: a screenshot interval in the 1–60 range, a prefix and an album name.
 */
using UnityEngine;


public class ScreenshotTaker : MonoBehaviour
{
    [SerializeField]
    [Range(1.0f, 60.0f)]
    private float m_intervalBetweenTwoScreenshots;

    [SerializeField]
    private string m_prefix;

    [SerializeField]
    private string m_albumName;
}
