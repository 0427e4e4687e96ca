// Stand-in for the force-touch plug-in, a device feature: the device has force touch only when
// the example or a test says so, and then hands each touch with its force to the live scripts.
using UnityEngine;

public static class ForceTouch
{
	public static bool available;

	public static bool IsForceTouchAvailable() => available;

	// Calls handleTouchBegun, handleTouchMoved or handleTouchEnded(x, y, force), in screen
	// coordinates, on each live script that has it.
	public static void Send(Touch touch, float force)
	{
		string phase = touch.phase == TouchPhase.Began ? "Begun" : touch.phase.ToString();
		foreach (MonoBehaviour script in Engine.Scripts())
		{
			Engine.Call(script, "handleTouch" + phase, touch.position.x, touch.position.y, force);
		}
	}
}
