/*
 * Moves a locomotive sprite along this bar in proportion to the travelled distance reported by
 * DistanceMeter.
 */
using UnityEngine;


public class ProgressionBar : MonoBehaviour
{
    [SerializeField]
    private DistanceMeter m_distanceMeter;

    [SerializeField]
    private UISprite m_locomotive;


    void FixedUpdate()
    {
        // Clamped to 0–1 so the sprite stays within the bar before the start and past the finish.
        var realPercentage = m_distanceMeter.CurrentDistanceTraveled / m_distanceMeter.TotalDistance;
        realPercentage = Mathf.Clamp(realPercentage, 0.0f, 1.0f);

        // The travel range is the bar width minus 100, e.g. width 600 at 50% places the locomotive
        // at x = 250.
        var xPos = (GetComponent<UISprite>().width - 100) * realPercentage;
        var transformPosition = m_locomotive.transform.localPosition;
        transformPosition.x = xPos;
        m_locomotive.transform.localPosition = transformPosition;
    }
}
