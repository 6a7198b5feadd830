using UnityEngine;

/// <summary>
/// The pointer: mouse button 0, or the first touch as Unity maps it.
/// </summary>
struct InputInterface
{
	public static bool isClick()
	{
		return Input.GetMouseButtonDown(0);
	}

	/// <summary>
	/// Held down after the frame it went down.
	/// </summary>
	public static bool isMove()
	{
		return Input.GetMouseButton(0) && !Input.GetMouseButtonDown(0);
	}

	public static bool isClickEnd()
	{
		return Input.GetMouseButtonUp(0);
	}

	public static Vector3 position
	{
		get { return Input.mousePosition; }
	}
}
