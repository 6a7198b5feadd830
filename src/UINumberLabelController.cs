/*
 * Displays an integer one digit per child sprite, named by prefix plus digit.
 */
using UnityEngine;

public class UINumberLabelController : MonoBehaviour {

	[SerializeField] private string SpriteNamePrefix;
	private UISprite[] sprites;
	
	public void SetValue(int value) {
		if (sprites == null) {
			sprites = GetComponentsInChildren<UISprite>(true);
		}
		for (int i = 0; i < sprites.Length; i++) {
			// The last sprite takes the units digit; with three sprites, 42 shows "0","4","2", and
			// digits beyond the sprite count are dropped.
			sprites[sprites.Length - i - 1].spriteName = SpriteNamePrefix + value % 10;
			value /= 10;	
		}
	}
}
