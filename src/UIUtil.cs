/*
 * Reports whether an object's layer is one that the current UI event camera accepts events from.
 */
using UnityEngine;

struct UIUtil
{
	
	/// <summary>
	/// そのオブジェクトがアクティブなUIなのかどうかを返す。
	/// </summary>
	/// <param name="obj"></param>
	/// <returns></returns>
	public static bool IsActiveUI(GameObject obj)
	{
		UICamera cam = UICamera.eventHandler;
		if (cam != null)
		{
			// Tests the object's layer bit in the mask; for example, layer 5 checks bit value 32.
			return ((cam.eventReceiverMask & (1 << obj.layer)) != 0);
		}
		else
		{
			// With no event-handling camera, no object counts as active UI.
			return false;
		}
	}
}
