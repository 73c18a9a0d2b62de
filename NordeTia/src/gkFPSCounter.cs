using UnityEngine;

/// <summary>
/// Simple FPS counter. Attach it to any object in the scene and you're done - nothing else is needed.
/// </summary>

public class gkFPSCounter : MonoBehaviour
{
	private float accum = 0f; // FPS accumulated over the interval
	private int frames = 0; // Frames drawn over the interval
	private float timeleft; // Left time for current interval
	public float updateDelay = .5f;

    /// <summary>
    /// Static, so one flag switches every counter.
    /// </summary>
    public static bool isEnabled = true;


	private GUIStyle fpsStyle = new GUIStyle();
	private string fps = string.Empty;

	void Awake(){
		fpsStyle.alignment = TextAnchor.UpperRight;
		fpsStyle.normal.textColor = Color.black;
		timeleft = updateDelay;
	}


	void Update ()
	{
        if (!isEnabled) { return; }
        // Interval ended - update GUI text and start new interval
		timeleft -= Time.deltaTime;
		// deltaTime is scaled by timeScale, so this gives the real rate. At timeScale 0.5 and a
		// real 1/60 s frame: 0.5 / (1/120) = 60.
		accum += Time.timeScale/Time.deltaTime;
		++frames;

		// Shows the mean of per-frame rates over updateDelay seconds, not frames divided by
		// elapsed time.
		if (timeleft <= 0) {
			// display two fractional digits (f2 format)
			fps = (accum / frames).ToString("f2");
			timeleft = updateDelay;
			accum = 0f;
			frames = 0;
		}
	}

	void OnGUI(){
        if (!isEnabled) { return; }
		GUI.Label(new Rect(Screen.width -160,10 , 150, 50), "FPS: " + fps, fpsStyle);
	}
}
