/*
 * Each physics step measures how far this object is from the finish line, shows it on a label and
 * exposes total and travelled distance for ProgressionBar.
 */
using UnityEngine;


public class DistanceMeter : MonoBehaviour
{
    [SerializeField]
    private UILabel m_meterLabel;

    [SerializeField]
    private LevelGenerator m_levelGenerator;

    private float m_totalDistance;
    private float m_currentDistanceTraveled;

    private Transform m_finishLine;

    public float TotalDistance
    {
        get { return m_totalDistance; }
    }

    public float CurrentDistanceTraveled
    {
        get { return m_currentDistanceTraveled; }
    }


    void Awake()
    {
        m_finishLine = GameObject.Find("Finish").transform;

        // The total comes from the current level's settings, so LevelGenerator.levelId must be set
        // before this scene's Awake runs.
        m_totalDistance = m_levelGenerator.levels[LevelGenerator.levelId].distanceToFinishLine;
    }

    void FixedUpdate()
    {
        var ray = new Ray(m_finishLine.position, m_finishLine.right);
        // transform.right has unit length, so the cross product's magnitude is the perpendicular
        // distance from this object to the line through the finish along its right axis.
        var shortestDistance = Vector3.Cross(ray.direction, transform.position - ray.origin).magnitude;

        // The shown value is scaled by 10 and rounded, e.g. 12.34 units shows as 123m.
        m_meterLabel.text = (shortestDistance * 10).ToString("0") + "m";

        // Goes negative when the remaining distance exceeds the total; ProgressionBar clamps it.
        m_currentDistanceTraveled = m_totalDistance - shortestDistance;
    }
}
