/*
 * Sets a GUIText to the clear message with the star count, to the failure message, or to empty.
 */
using UnityEngine;

public class Message : MonoBehaviour {
	
	[SerializeField] private GUIText label;
	
	public void ShowClear() {
		label.text = "Clear!: ☆×" + InstanceAttribute<StageManager>.Instance.GetStar().ToString();
	}
	
	public void ShowGameover() {
		label.text = "Failed!";
	}
	
	public void Hide() {
		label.text = string.Empty;
	}
}
