/*
 * Counts frames over each updateInterval of real time, which ignores Time.timeScale, and draws the
 * frame rate at the bottom center of the screen.
 */
using UnityEngine;

public class FpsCounter : MonoBehaviour
{
    public GUIStyle style;
    public float updateInterval = 0.5f;
    double lastInterval;
    int frames = 0;
    float fps;

    public static string logText;

    void Start()
    {
        lastInterval = Time.realtimeSinceStartup;
        frames = 0;
    }

    void OnGUI()
    {	
		// The GUI skin is shared, so its alignment is restored after drawing.
		TextAnchor alignment = GUI.skin.label.alignment;
		GUI.skin.label.alignment = TextAnchor.LowerCenter;
        GUI.Label(new Rect(0, Screen.height - 100, Screen.width, 100), "" + fps.ToString("f2"));
		GUI.skin.label.alignment = alignment;
    }

    void Update()
    {
        ++frames;
        float timeNow = Time.realtimeSinceStartup;
        if (timeNow > lastInterval + updateInterval)
        {
            // For example, 30 frames over 0.5 seconds gives 60.
            fps = (float)(frames / (timeNow - lastInterval));
            frames = 0;
            lastInterval = timeNow;
        }
    }
}
