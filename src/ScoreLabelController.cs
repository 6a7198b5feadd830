using UnityEngine;

/// <summary>
/// A number label that remembers the number it shows and can hide its digits.
/// </summary>
public class ScoreLabelController : UINumberLabelController {

	public int Number { get; private set; }

	public void SetNumber(int number) {
		Number = number;
		SetValue(number);
	}

	public void Enable(bool enabled) {
		foreach (UISprite sprite in GetComponentsInChildren<UISprite>(true)) {
			sprite.enabled = enabled;
		}
	}
}
