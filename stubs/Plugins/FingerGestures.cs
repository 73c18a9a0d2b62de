// Replacement of the FingerGestures plug-in: its tap and swipe events; a test raises a swipe.
using UnityEngine;

public static class FingerGestures
{
	public enum SwipeDirection { Right, Left, Up, Down }

	public delegate void TapEventHandler(Vector2 fingerPos, int tapCount);
	public delegate void SwipeEventHandler(int fingerIndex, Vector2 startPos, SwipeDirection direction, float velocity);

	public static event TapEventHandler OnTap;
	public static event SwipeEventHandler OnFingerSwipe;

	public static void FireSwipe(int fingerIndex, Vector2 startPos, SwipeDirection direction, float velocity)
	{
		if (OnFingerSwipe != null) OnFingerSwipe(fingerIndex, startPos, direction, velocity);
	}
}
