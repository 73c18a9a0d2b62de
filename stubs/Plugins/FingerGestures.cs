// Replacement of the FingerGestures plug-in: its tap and swipe events, raised from the input that the start or a test injects.
using UnityEngine;

public static class FingerGestures
{
	public enum SwipeDirection { Right, Left, Up, Down }

	public delegate void TapEventHandler(Vector2 fingerPos, int tapCount);
	public delegate void SwipeEventHandler(int fingerIndex, Vector2 startPos, SwipeDirection direction, float velocity);

	public static event TapEventHandler OnTap;
	public static event SwipeEventHandler OnFingerSwipe;

	public static void FireTap(Vector2 fingerPos, int tapCount)
	{
		if (OnTap != null) OnTap(fingerPos, tapCount);
	}

	public static void FireSwipe(int fingerIndex, Vector2 startPos, SwipeDirection direction, float velocity)
	{
		if (OnFingerSwipe != null) OnFingerSwipe(fingerIndex, startPos, direction, velocity);
	}
}
