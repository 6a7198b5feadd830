/*
 * Battle HUD singleton that shows the hand count, with a book animation when the count changes. It
 * also plays the button bar animations and sets the rapid button's sprite from a speed value.
 */
using UnityEngine;

public class DashboardManager : InstanceAttribute<DashboardManager> {
	
	[SerializeField] private ScoreLabelController handCount;
	[SerializeField] private GameObject jiro;
	
	[SerializeField] private Animator btns;
	
	[SerializeField] private GameObject rapid;
	
	[SerializeField] private Animator book;
	
	void Awake() {
		SetRapid(1f);
	}
	
	public void SetHandCount(int count, bool animating = true) {
		// The book animates only when animating is requested and the count actually changes.
		if (animating && count != handCount.Number) {
			book.Play("Book.Count");
		}
		// Counts above 9 leave the label's last number in place and show the jiro object instead.
		if (count <= 9) handCount.SetNumber(count);
		jiro.SetActive(count > 9);
		
	}
	
	public void Go() {
		btns.enabled = true;
		btns.Play("Btns.Go");
	}
	
	public void Back() {
		btns.enabled = true;
		btns.Play("Btns.Back");
	}
	
	public void EnableBtns(bool enabled) {
		foreach (UIButton btn in GetComponentsInChildren<UIButton>()) {
			btn.enabled = enabled;
			// Each child UIButton needs UIPlayAnimation and UIPlaySound components, or
			// GetComponent returns null and this line throws NullReferenceException.
			btn.GetComponent<UIPlayAnimation>().enabled = enabled;
			btn.GetComponent<UIPlaySound>().enabled = enabled;
		}
	}
	
	public void SetRapid(float speed) {
		UISprite sprite = rapid.GetComponent<UISprite>();
		// The float's string form is appended, so a speed of 1f gives "fast_1"; all three button
		// states share that sprite, so hover and press don't change it.
		sprite.spriteName = "fast_" + speed;
		UIButton btn = rapid.GetComponent<UIButton>();
		btn.pressedSprite = sprite.spriteName;
		btn.hoverSprite = sprite.spriteName;
		btn.normalSprite = sprite.spriteName;
	}
	
	public void Idle() {
		btns.enabled = false;
	}
	
	void OnEnable () {
		handCount.Enable(true);
	}
}
