// Replacement of the FingerGestures plug-in: an object of the scene that follows the touch (the mouse: press, move, release)
// each frame and raises OnFingerSwipe for a move long and fast enough, OnTap for a press released in place.
using UnityEngine;

public class FingerGestures : MonoBehaviour
{
	public enum SwipeDirection { Right, Left, Up, Down }

	public delegate void TapEventHandler(Vector2 fingerPos, int tapCount);
	public delegate void SwipeEventHandler(int fingerIndex, Vector2 startPos, SwipeDirection direction, float velocity);

	public static event TapEventHandler OnTap;
	public static event SwipeEventHandler OnFingerSwipe;

	// In pixels and pixels a second: a swipe moves 50 at 150 or faster; a tap moves less than 5.
	const float MinSwipeDistance = 50f, MinSwipeVelocity = 150f, TapTolerance = 5f;

	bool pressed;
	Vector2 startPos;
	float startTime;

	void Update()
	{
		Vector2 pos = Input.mousePosition;
		if (Input.GetMouseButton(0))
		{
			if (!pressed) { pressed = true; startPos = pos; startTime = Time.realtimeSinceStartup; }
			return;
		}
		if (!pressed) return;
		pressed = false;
		float dx = pos.x - startPos.x, dy = pos.y - startPos.y, distance = Vector2.Distance(pos, startPos);
		float velocity = distance / System.Math.Max(Time.realtimeSinceStartup - startTime, 0.001f);
		if (distance < TapTolerance)
		{
			if (OnTap != null) OnTap(pos, 1);
		}
		else if (distance >= MinSwipeDistance && velocity >= MinSwipeVelocity && OnFingerSwipe != null)
			OnFingerSwipe(0, startPos, System.Math.Abs(dx) >= System.Math.Abs(dy) ? (dx > 0f ? SwipeDirection.Right : SwipeDirection.Left)
				: (dy > 0f ? SwipeDirection.Up : SwipeDirection.Down), velocity);
	}
}
