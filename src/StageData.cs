/*
 * Holds one stage's setup: plate and answer layouts, minimum hand count, presoner speed, a delay
 * and optional items, all stored exactly as passed.
 */
using UnityEngine;
using System.Collections.Generic;

class StageData {
	public int[] plates;
	public int[] answerPlates;
	public int minHandCount;
	public Vector2 presonerSpeed;
	public float delay;
	public List<Item> items;

	public StageData(int[] plates, int[] answerPlates, int minHandCount,
	                 Vector2 presonerSpeed, float delay, List<Item> items = null) {
		this.plates = plates;
		this.answerPlates = answerPlates;
		this.minHandCount = minHandCount;
		this.presonerSpeed = presonerSpeed;
		this.delay = delay;
		// Items stays null when omitted, not an empty list.
		this.items = items;
	}
}
