/*
 * Holds the fixed table of stages and tracks which stage is being played, how many hands the
 * current attempt has used, and the stars that count earns. Init copies one stage's limits from
 * the table into fields and then resets the shared StageState, so it must run before play starts.
 * During play IncrementHandCount raises the count, and GetStar compares it with the stage minimum
 * once the state reports a clear. GoNext, Retry and the winning run all move through the same Data
 * array using the one-based currentStage. Answer search hands candidate plate layouts from
 * SearchingAnswer to PlateManager one at a time, restarting the stage after each reported result.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Derives from InstanceAttribute with itself as the type argument, the same pattern this class
/// uses to reach DashboardManager, WindowManager and PlateManager through their Instance members.
/// </summary>
public class StageManager : InstanceAttribute<StageManager>
{
	/// <summary>
	/// When true, GetPlates returns the stage's answer layout instead of its starting layout. Awake
	/// clears this flag in any scene other than "Battle".
	/// </summary>
	public bool isAnswer;

	/// <summary>
	/// Copy of the stage minimum, set by Init and GoNext; GetStar and IncrementHandCount read the
	/// table through GetMinHandCount instead.
	/// </summary>
	public int minHandCount;
	/// <summary>
	/// Hands used in the current attempt. Change it through SetHandCount or IncrementHandCount so
	/// the dashboard shows the same number; Retry and OnDisable set it back to zero.
	/// </summary>
	public int handCount;
	/// <summary>
	/// One-based stage number: every Data lookup subtracts one, so a value of 0 or above
	/// Data.Length throws IndexOutOfRangeException.
	/// </summary>
	public int currentStage = 1;
	[SerializeField] StageState state;
	/// <summary>
	/// Serialized, but Init overwrites this and delay with the values from the current stage's
	/// table entry.
	/// </summary>
	[SerializeField] Vector2 presonerSpeed;
	[SerializeField] float delay;

	public List<int> promoStage = new List<int>();

	/// <summary>
	/// Fifty-four stages, nine per level, stored at index stage number minus one; the labels such
	/// as 2-1 give level and position. Each entry has a ten-value starting layout and a ten-value
	/// answer layout, e.g. in 1-1 the answer moves the single 13 from the fifth slot to the first.
	/// Values above 100 appear in some stages; GetGoalY uses only their value modulo 100.
	/// </summary>
	readonly StageData[] Data = new StageData[]{
		//* 1-1
		new StageData(
			new int[]{9,9,9,9,13,9,9,9,9,9},
			new int[]{13,9,9,9,9,9,9,9,9,9},
			1,
			new Vector2(1.17f, 6),
			3.6f),
		//* 1-2
		new StageData(
			new int[]{8,8,8,12,8,8,12,8,8,8},
			new int[]{12,12,8,8,8,8,8,8,8,8},
			2,
			new Vector2(1.17f, 6),
			3.7f),
		//* 1-3
		new StageData(
			new int[]{7,7,7,7,11,11,7,7,7,7},
			new int[]{11,11,7,7,7,7,7,7,7,7},
			1,
			new Vector2(1.17f, 6),
			3.7f),
		//* 1-4
		new StageData(
			new int[]{13,11,13,13,13,13,13,13,13,13},
			new int[]{13,13,13,13,13,13,13,13,11,13},
			1,
			new Vector2(1f, 3),
			4.5f),
		//* 1-5
		new StageData(
			new int[]{9,13,11,11,11,11,11,11,11,11},
			new int[]{9,11,11,11,11,11,11,11,11,13},
			1,
			new Vector2(1.4f, 3),
			2.5f),
		//* 1-6
		new StageData(
			new int[]{12,11,12,11,12,11,12,11,12,11},
			new int[]{12,12,12,12,11,11,11,11,12,11},
			3,
			new Vector2(1.17f, 3),
			2.8f),
		//* 1-7
		new StageData(
			new int[]{11,11,12,11,10,11,13,12,12,12},
			new int[]{13,12,12,12,12,11,11,11,10,11},
			2,
			new Vector2(1.18f, 3),
			3.3f),
		//* 1-8
		new StageData(
			new int[]{4,5,12,13,9,8,7,6,11,10},
			new int[]{13,12,11,10,9,8,7,6,4,5},
			2,
			new Vector2(1.24f, 3),
			3.4f),
		//* 1-9
		new StageData(
			new int[]{13,12,11,10,9,13,12,11,10,9},
			new int[]{13,13,12,12,11,11,10,10,9,9},
			2,
			new Vector2(1.17f, 6),
			3.5f),
		//* 2-1
		new StageData(
			new int[]{11,2,2,2,2,2,2,2,2,2},
			new int[]{2,2,2,2,2,11,2,2,2,2},
			1,
			new Vector2(1.37f, 3),
			3.8f,
			new List<Item>{new SpringItem(2)}),
		//* 2-2
		new StageData(
			new int[]{11,11,11,11,11,2,2,2,2,2},
			new int[]{2,2,2,2,2,11,11,11,11,11},
			1,
			new Vector2(1.33f, 3),
			3.5f,
			new List<Item>{new SpringItem(2)}),
		//* 2-3
		new StageData(
			new int[]{5,5,5,5,10,11,5,5,5,5},
			new int[]{5,5,5,5,11,5,5,5,5,10},
			1,
			new Vector2(1.37f, 3),
			4.7f,
			new List<Item>{new SpringItem(2),new SpringItem(6)}),
		//* 2-4
		new StageData(
			new int[]{2,1,2,2,5,7,9,13,12,11},
			new int[]{13,12,11,2,1,2,2,5,7,9},
			1,
			new Vector2(1.37f, 3),
			3.5f,
			new List<Item>{new SpringItem(5)}),
		//* 2-5
		new StageData(
			new int[]{2,6,2,7,2,9,2,8,2,2},
			new int[]{2,6,2,2,8,2,2,7,2,9},
			1,
			new Vector2(1.37f, 3),
			5.3f,
			new List<Item>{new SpringItem(1),new SpringItem(4),new SpringItem(7)}),
		//* 2-6
		new StageData(
			new int[]{8,11,11,11,2,8,8,5,5,5},
			new int[]{2,5,5,5,8,8,8,11,11,11},
			2,
			new Vector2(1.37f, 3),
			3.3f,
			new List<Item>{new SpringItem(1),new SpringItem(4),new SpringItem(7)}),
		//* 2-7
		new StageData(
			new int[]{11,11,13,12,12,8,9,10,8,8},
			new int[]{13,12,12,11,11,10,8,8,8,9},
			2,
			new Vector2(1.2f, 4),
			3.7f,
			new List<Item>{new SpringItem(7)}),
		//* 2-8
		new StageData(
			new int[]{8,10,9,5,4,3,2,4,8,7},
			new int[]{5,4,3,2,4,8,10,9,8,7 },
			1,
			new Vector2(1.37f, 3),
			4.5f,
			new List<Item>{new SpringItem(2)}),
		//* 2-9
		new StageData(
			new int[]{9,9,9,8,7,6,5,4,3,2},
			new int[]{5,4,9,3,2,9,9,8,7,6},
			2,
			new Vector2(1.2f, 6),
			4.5f,
			new List<Item>{new SpringItem(0),new SpringItem(1),new SpringItem(2),
				new SpringItem(3),new SpringItem(4),new SpringItem(5),
				new SpringItem(6),new SpringItem(7)}),
		//* 3-1
		new StageData(
			new int[]{13,12,13,13,13,13,13,13,13,12},
			new int[]{13,12,12,13,13,13,13,13,13,13},
			1,
			new Vector2(1.3f, 3),
			3.1f,
			new List<Item>{new BomItem(new Vector2(1f,7.1f),2)}),
		//* 3-2
		new StageData(
			new int[]{13,13,13,13,13,13,12,11,12,13},
			new int[]{13,12,11,12,13,13,13,13,13,13},
			1,
			new Vector2(1.06f, 6),
			3.8f,
			new List<Item>{new BomItem(new Vector2(2f,7f),4)}),
		//* 3-3
		new StageData(
			new int[]{13,13,12,11,12,13,13,12,11,12},
			new int[]{12,11,12,13,13,12,11,12,13,13},
			1,
			new Vector2(0.98f, 3),
			6.5f,
			new List<Item>{new BomItem(new Vector2(1f,6.8f),2),new BomItem(new Vector2(5.6f,7f),1)}),
		//* 3-4
		new StageData(
			new int[]{10,13,11,10,9,9,10,10,11,10},
			new int[]{10,9,10,10,11,13,11,10,9,10},
			1,
			new Vector2(0.95f, 3),
			5.5f,
			new List<Item>{new BomItem(new Vector2(1f,6f),6)}),
		//* 3-5
		new StageData(
			new int[]{13,5,1,1,1,2,1,1,1,1},
			new int[]{13,1,1,1,5,2,1,1,1,1},
			1,
			new Vector2(1f, 3),
			5.8f,
			new List<Item>{new BomItem(new Vector2(1.3f,1.5f),1)}),
		//* 3-6
		new StageData(
			new int[]{12,12,11,13,10,9,12,12,12,11},
			new int[]{12,12,11,12,12,12,11,10,9,13},
			2,
			new Vector2(1.18f, 3),
			4.5f,
			new List<Item>{new BomItem(new Vector2(3.3f,7.5f),5)}),
		//* 3-7
		new StageData(
			new int[]{4,6,8,10,12,13,11,9,7,5},
			new int[]{4,5,6,7,8,9,10,11,12,13},
			4,
			new Vector2(1.17f, 3),
			4f,
			new List<Item>{new BomItem(new Vector2(-0.5f,4),1),new BomItem(new Vector2(2,5.5f),7),new BomItem(new Vector2(4.5f,7),1),new BomItem(new Vector2(7,8.5f),1)}),
		//* 3-8
		new StageData(
			new int[]{12,6,5,1,1,1,1,1,1,1},
			new int[]{1,1,1,1,5,1,6,1,1,12},
			3,
			new Vector2(1.2f, 3),
			7f,
			new List<Item>{new BomItem(new Vector2(1.8f,7.5f),5),new BomItem(new Vector2(2.5f,1.5f),1),new BomItem(new Vector2(4.5f,4.4f),1)}),
		//* 3-9
		new StageData(
			new int[]{1,5,5,5,5,5,5,5,1,1},
			new int[]{5,1,1,1,5,5,5,5,5,5},
			2,
			new Vector2(1.38f, 3),
			3f,
			new List<Item>{
				new BomItem(new Vector2(-0.5f,5.5f),2),
				new BomItem(new Vector2(2,7.5f),9),new BomItem(new Vector2(2,5.5f),7),new BomItem(new Vector2(2,3.5f),3),new BomItem(new Vector2(2,1.5f),1),
				new BomItem(new Vector2(4,7.5f),7),new BomItem(new Vector2(4,5.5f),1),new BomItem(new Vector2(4,3.5f),1),new BomItem(new Vector2(4,1.5f),3),
				new BomItem(new Vector2(6,7.5f),1),new BomItem(new Vector2(6,5.5f),1),new BomItem(new Vector2(6,3.5f),5),new BomItem(new Vector2(6,1.5f),1),
				new BomItem(new Vector2(8,7.5f),3),new BomItem(new Vector2(8,5.5f),1),new BomItem(new Vector2(8,3.5f),2),new BomItem(new Vector2(8,1.5f),1)}),
		//* 4-1
		new StageData(
			new int[]{12,12,12,12,5,5,5,5,5,5},
			new int[]{12,5,5,5,5,5,5,12,12,12},
			1,
			new Vector2(1.37f, 3),
			3.2f,
			new List<Item>{new CheeseItem(new Vector2(2.9f,3.8f),5)}),
		//* 4-2
		new StageData(
			new int[]{9,10,11,12,13,13,12,11,10,9},
			new int[]{13,12,11,10,9,9,10,11,12,13},
			1,
			new Vector2(1.37f, 3),
			3.2f,
			new List<Item>{new CheeseItem(new Vector2(4.6f,5.8f),5)}),
		//* 4-3
		new StageData(
			new int[]{3,3,3,11,13,13,13,12,12,11},
			new int[]{13,13,13,12,12,11,3,3,3,11},
			1,
			new Vector2(1.33f, 3),
			5.5f,
			new List<Item>{new CheeseItem(new Vector2(6.6f,5f),3),new CheeseItem(new Vector2(8.1f,2.8f),5)}),
		//* 4-4
		new StageData(
			new int[]{2,5,11,2,7,9,2,2,2,2},
			new int[]{2,11,2,9,2,7,2,5,2,2},
			2,
			new Vector2(1.33f, 3),
			7,
			new List<Item>{new CheeseItem(new Vector2(7.5f,3.8f),5)}),
		//* 4-5
		new StageData(
			new int[]{4,5,7,12,13,11,10,9,8,5},
			new int[]{13,12,11,10,9,8,5,4,5,7},
			2,
			new Vector2(1.37f, 3),
			5,
			new List<Item>{new CheeseItem(new Vector2(7.1f,3.4f),5)}),
		//* 4-6
		new StageData(
			new int[]{12,1,11,9,7,5,3,1,13,8},
			new int[]{1,1,13,12,11,9,7,5,3,8},
			2,
			new Vector2(1.37f, 3),
			6f,
			new List<Item>{new CheeseItem(new Vector2(1.3f,1.8f),7)}),
		//* 4-7
		new StageData(
			new int[]{13,13,12,12,11,11,10,3,3,3},
			new int[]{13,13,3,12,12,3,11,11,3,10},
			3,
			new Vector2(1.37f, 3),
			6f,
			new List<Item>{new CheeseItem(new Vector2(10.1f,6.3f),5)}),
		//* 4-8
		new StageData(
			new int[]{2,2,3,3,4,4,5,6,6,10},
			new int[]{2,2,10,3,3,4,4,5,6,6},
			1,
			new Vector2(1.37f, 5),
			6,
			new List<Item>{new CheeseItem(new Vector2(5.1f,6.3f),2),new SpringItem(2),new CheeseItem(new Vector2(10.1f,4.3f),5),new SpringItem(7)}),
		//* 4-9
		new StageData(
			new int[]{2,3,4,5,6,7,8,9,10,11},
			new int[]{10,11,2,9,6,7,8,3,4,5},
			3,
			new Vector2(1.38f, 3),
			6,
			new List<Item>{new CheeseItem(new Vector2(0.1f,2.3f),1),new CheeseItem(new Vector2(1.1f,2.8f),1),new CheeseItem(new Vector2(2.1f,3.3f),1),
				new CheeseItem(new Vector2(3.1f,3.8f),1),new CheeseItem(new Vector2(4.1f,4.3f),2),new CheeseItem(new Vector2(5.1f,4.8f),3),
				new CheeseItem(new Vector2(6.1f,5.3f),3),new CheeseItem(new Vector2(7.1f,5.8f),2),new CheeseItem(new Vector2(8.1f,6.3f),1),
				new CheeseItem(new Vector2(9.1f,6.8f),1)}),
		//* 5-1
		new StageData(
			new int[]{7,11,11,11,11,11,7,7,7,7},
			new int[]{11,7,11,11,11,11,7,7,7,7},
			1,
			new Vector2(0.95f, 3),
			5f,
			new List<Item>{new KillerItem(5.5f,7.3f)}),
		//* 5-2
		new StageData(
			new int[]{10,9,9,8,7,6,4,3,2,2},
			new int[]{10,8,7,6,4,3,2,2,9,9},
			1,
			new Vector2(1.07f, 3),
			5f,
			new List<Item>{new KillerItem(5f,5.5f)}),
		//* 5-3
		new StageData(
			new int[]{10,10,10,9,8,8,8,7,6,6},
			new int[]{10,10,9,10,8,8,7,8,6,6},
			2,
			new Vector2(0.95f, 3),
			4.5f,
			new List<Item>{new KillerItem(5.5f,3.5f),new KillerItem(4.5f,8.5f)}),
		//* 5-4
		new StageData(
			new int[]{11,10,9,8,7,6,5,4,4,4},
			new int[]{11,10,9,4,8,4,7,4,6,5},
			3,
			new Vector2(1.12f, 3),
			7f,
			new List<Item>{new KillerItem(3.5f,7.3f)}),
		//* 5-5
		new StageData(
			new int[]{3,3,3,3,4,4,4,4,6,10},
			new int[]{10,3,3,6,3,3,4,4,4,4},
			2,
			new Vector2(0.84f, 3),
			7f,
			new List<Item>{new KillerItem(3.5f,4.3f),new KillerItem(7,5),new KillerItem(5.75f,7f)}),
		//* 5-6
		new StageData(
			new int[]{3,3,3,6,105,6,3,3,3,105},
			new int[]{6,3,3,3,105,3,6,3,3,105},
			2,
			new Vector2(1.35f, 3),
			3f,
			new List<Item>{new SpringItem(2),new SpringItem(6),new KillerItem(4.5f,1.3f),new KillerItem(8,6.7f)}),
		//* 5-7
		new StageData(
			new int[]{102,102,102,102,102,6,9,10,8,7},
			new int[]{102,102,102,102,102,6,7,8,9,10},
			2,
			new Vector2(0.5f, 3),
			1,
			new List<Item>{new SpringItem(2),new SpringItem(6),new KillerItem(4.5f,4.2f),new KillerItem(7,6.5f)}),
		//* 5-8
		new StageData(
			new int[]{108,108,109,113,2,1,1,2,3,3},
			new int[]{108,108,109,113,2,3,3,1,1,2},
			1,
			new Vector2(0.8f, 3),
			3f,
			new List<Item>{new BomItem(new Vector2(0.4f, 5.3f),2f),new KillerItem(2.6f,5.2f)}),
		//* 5-9
		new StageData(
			new int[]{7,6,5,1,1,1,1,1,1,1},
			new int[]{5,1,1,1,1,1,6,1,7,1},
			2,
			new Vector2(1.62f, 3),
			2.9f,
			new List<Item>{
				new KillerItem(8.5f,0),new KillerItem(6f,2),new KillerItem(3.5f,4),new KillerItem(6,6),new KillerItem(8.5f,8),new KillerItem(6f,10),
				new SpringItem(2),new SpringItem(3),new SpringItem(4),new SpringItem(5),new SpringItem(6),new SpringItem(7),new SpringItem(8),
				new BomItem(new Vector2(3.3f ,9.2f),1),new BomItem(new Vector2(6f ,5),1),new BomItem(new Vector2(8.9f ,9.2f),1),
				new CheeseItem(new Vector2(9.3f ,4.7f),3)}),
		//* 6-1
		new StageData(
			new int[]{13,13,13,13,13,13,13,13,13,12},
			new int[]{13,13,13,12,13,13,13,13,13,13},
			1,
			new Vector2(1f, 3),
			3.8f,
			new List<Item>{new JackItem(3,4.6f)}),
		//* 6-2
		new StageData(
			new int[]{11,11,11,11,11,11,11,11,11,12},
			new int[]{11,12,11,11,11,11,11,11,11,11},
			1,
			new Vector2(0.98f, 3),
			4.5f,
			new List<Item>{new JackItem(3,5)}),
		//* 6-3
		new StageData(
			new int[]{9,9,8,8,7,7,7,7,6,6},
			new int[]{9,9,8,7,8,7,7,7,6,6},
			1,
			new Vector2(1.05f, 3),
			5.5f,
			new List<Item>{new JackItem(3,5.3f),new JackItem(5,7.5f)}),
		//* 6-4
		new StageData(
			new int[]{10,10,10,10,9,8,10,10,9,8},
			new int[]{10,10,10,10,10,10,9,9,8,8},
			1,
			new Vector2(0.85f, 3),
			8f,
			new List<Item>{new JackItem(5,3.5f),new KillerItem(7,12.5f)}),
		//* 6-5
		new StageData(
			new int[]{10,5,5,6,9,8,7,4,4,4},
			new int[]{10,5,9,8,7,5,6,4,4,4},
			1,
			new Vector2(1.37f, 3),
			3.2f,
			new List<Item>{new JackItem(4,1f),new CheeseItem(new Vector2(4f ,5.2f),3),new KillerItem(6,2.2f)}),
		//* 6-6
		new StageData(
			new int[]{2,2,2,2,3,3,2,2,2,2},
			new int[]{2,3,2,2,2,2,2,2,2,3},
			2,
			new Vector2(0.95f, 3),
			5.5f,
			new List<Item>{new JackItem(9,3),new SpringItem(1),new KillerItem(2.2f,5),new KillerItem(2.2f,7),new KillerItem(2.2f,9)}),
		//* 6-7
		new StageData(
			new int[]{105,105,5,6,7,8,111,110,110,112},
			new int[]{105,105,7,8,5,6,111,110,110,112},
			1,
			new Vector2(0.82f, 3),
			5f,
			new List<Item>{new JackItem(2,1),new BomItem(new Vector2(0.4f ,4.5f),2),new SpringItem(3)}),
		//* 6-8
		new StageData(
			new int[]{7,7,7,7,7,6,3,2,2,1},
			new int[]{7,7,2,3,2,1,7,7,6,7},
			3,
			new Vector2(0.93f, 3),
			3.8f,
			new List<Item>{
				new JackItem(1,4.6f),
				new SpringItem(3),
				new BomItem(new Vector2(8.05f,4.5f),8),
				new CheeseItem(new Vector2(5.2f ,1.8f),6),
				new KillerItem(4.5f,0),new KillerItem(6.5f,2.2f),new KillerItem(3.5f,4),new KillerItem(6.5f,12)}),
		//* 6-9
		new StageData(
			new int[]{13,13,12,12,12,12,11,11,11,10},
			new int[]{12,13,12,13,11,12,11,12,11,10},
			4,
			new Vector2(0.99f, 3),
			5.9f,
			new List<Item>{
				new JackItem(0,5.5f),new JackItem(1,0),new JackItem(2,7),new JackItem(3,0),new JackItem(4,8.5f),new JackItem(5,1.5f),new JackItem(6,9.5f),
				new JackItem(7,3f),new JackItem(8,4.5f),new JackItem(9,3f),
				new KillerItem(10.2f,1),new KillerItem(10.2f,5),new KillerItem(9.7f,9),new KillerItem(9.7f,13),
				new KillerItem(6.8f,1),new KillerItem(6.8f,5),new KillerItem(6.3f,9),new KillerItem(6.3f,13)})
	};

	void Awake ()
	{
		// Application.loadedLevelName is the name of the loaded scene; only in "Battle" does the
		// inspector value of isAnswer survive.
		if (Application.loadedLevelName != "Battle")
		{
			isAnswer = false;
		}
	}

	/// <summary>
	/// Picks between the two layouts of the current stage by isAnswer; the returned array is the
	/// table's own array, not a copy.
	/// </summary>
	public int[] GetPlates ()
	{
		if (isAnswer)
		{
			return Data[currentStage - 1].answerPlates;
		}
		else
		{
			return Data[currentStage - 1].plates;
		}
	}

	public int[] GetAnswer ()
	{
		return Data[currentStage - 1].answerPlates;
	}

	/// <summary>
	/// Derives the goal height from the lowest plate value. For 1-1 the lowest is 9, giving 9 * 0.5
	/// - 3 = 1.5; for 5-7 the lowest is 2, giving -2.
	/// </summary>
	public float GetGoalY ()
	{
		int min = int.MaxValue;
		foreach (int v in GetPlates())
		{
			// Drops the hundreds, so 105 counts as 5 and 113 as 13.
			int index = v % 100;
			if (min > index)
			{
				min = index;
			}
		}
		// A lowest value of 1 returns -2.1 rather than the -2.5 the formula would give.
		if (min == 1)
		{
			return -2.1f;
		}
		return min * 0.5f - 3;
	}

	public Vector2 GetPresonerSpeed ()
	{
		return presonerSpeed;
	}

	public float GetDelay ()
	{
		return delay;
	}

	public int GetMinHandCount ()
	{
		return Data[currentStage - 1].minHandCount;
	}

	public List<Item> GetItems ()
	{
		return Data[currentStage - 1].items;
	}
	
	/// <summary>
	/// Passing 0 keeps the current stage, which is how GoNext reloads after advancing. The stage
	/// minimum, speed and delay are copied in before state.Init runs.
	/// </summary>
	public void Init (int stageId = 0)
	{
		if (stageId != 0) {
			currentStage = stageId;
		}
		minHandCount = Data[currentStage - 1].minHandCount;
		// The dashboard shows the count stored in the save data for this stage, not handCount, and
		// does so without animation.
		InstanceAttribute<DashboardManager>.Instance.SetHandCount (
			Game.Instance.SaveData.HandCount (currentStage), false);
		presonerSpeed = Data[currentStage - 1].presonerSpeed;
		delay = Data[currentStage - 1].delay;

		state.Init();
	}

	public void IncrementHandCount ()
	{
		// The increment happens inside the argument, so the dashboard receives the new count.
		InstanceAttribute<DashboardManager>.Instance.SetHandCount (handCount += 1, true);
		// Excess over the stage minimum: with a minimum of 2, a third hand gives 1 and flies the
		// red balloon, a fourth gives 2 and flies the blue one; 0 or 3 and above fly nothing.
		int score = handCount - GetMinHandCount();
		if (score == 1)
		{
			InstanceAttribute<WindowManager>.Instance.FlyRedBalloon();
		}
		else if (score == 2)
		{
			InstanceAttribute<WindowManager>.Instance.FlyBlueBalloon();
		}
	}

	/// <summary>
	/// Returns 0 unless the state reports a clear. Otherwise, with a minimum of 2, using 2 hands or
	/// fewer gives 3 stars, 3 hands gives 2, and 4 or more gives 1.
	/// </summary>
	public int GetStar ()
	{
		int score = handCount - GetMinHandCount();
		if (state.IsClear)
		{
			if (score <= 0)
			{
				return 3;
			}
			if (score == 1)
			{
				return 2;
			}
			return 1;
		}
		return 0;
	}

	public void GoNext ()
	{
		// Clears the count and the dashboard before the stage changes, so the next stage starts
		// from zero.
		SetHandCount (0, false);
		// True only when currentStage is already the last entry: from stage 54, 54 + 1 exceeds the
		// 54 entries, so play wraps to stage 1.
		if (Data.Length < currentStage + 1)
		{
			currentStage = 1;
		}
		else
		{
			currentStage ++;
		}
		minHandCount = GetMinHandCount ();
		// Init is called without an argument, so it keeps the stage chosen above.
		Init ();
		InstanceAttribute<DashboardManager>.Instance.Back();
	}

	/// <summary>
	/// Zeroes the attempt count while the dashboard returns to the saved count for this stage, then
	/// goes back on the dashboard. It does not reset StageState; SearchNext calls state.Retry
	/// itself.
	/// </summary>
	public void Retry ()
	{
		InstanceAttribute<DashboardManager>.Instance.SetHandCount (
			Game.Instance.SaveData.HandCount (currentStage), false);
		handCount = 0;
		InstanceAttribute<DashboardManager>.Instance.Back();
	}

	public void Replace ()
	{
		state.Replace ();
	}

	public Ball Ball {
		get {
			return state.ball;
		}
	}

	/// <summary>
	/// Groups stage ids nine at a time: stage 9 gives (8 / 9) + 1 = 1, and stage 10 gives (9 / 9) +
	/// 1 = 2.
	/// </summary>
	public static int Level (int stageId)
	{
		return (stageId - 1) / 9 + 1;
	}

	public StageState StageState
	{
		get
		{
			return state;
		}
	}

	public void SetHandCount (int val, bool animating)
	{
		handCount = val;
		InstanceAttribute<DashboardManager>.Instance.SetHandCount (val, animating);
	}

	public void Go ()
	{
		state.Go ();
	}

	public void Rapid ()
	{
		state.Rapid ();
	}
	/// <summary>
	/// The number of table entries, which is also the highest valid stage id because ids are
	/// one-based.
	/// </summary>
	public int GetLastStage ()
	{
		return Data.Length;
	}
	 
	public bool IsLastStage ()
	{
		return currentStage == GetLastStage ();
	}

	/// <summary>
	/// Jumps to stage 1 and doubles the play speed on both the state and the dashboard before
	/// restarting through state.Retry. The isWinningRun flag must be set before that call so the
	/// restarted stage sees it.
	/// </summary>
	public void GoWinningRun ()
	{
		currentStage = 1;
		float timeScale = 2;
		state.SetSpeed (timeScale);
		InstanceAttribute<DashboardManager>.Instance.SetRapid (timeScale);
		state.isWinningRun = true;
		state.Retry ();
		MusicManager.Play ("Stage", true);
	}

	/// <summary>
	/// Created by SearchAnswers; SearchNext dereferences it, so it must not be called before a
	/// search has started.
	/// </summary>
	SearchingAnswer mSearchingAnswer;

	/// <summary>
	/// Puts the state into automatic answer search and builds the search from the layout GetPlates
	/// currently returns. The first candidate goes to PlateManager before Go starts the run.
	/// </summary>
	public void SearchAnswers ()
	{
		state.isSearchingAnswer = true;
		state.isAutorun = true;
		// Applies the state's time scale globally so the automatic runs play at that speed.
		Time.timeScale = state.timeScale;
		mSearchingAnswer = new SearchingAnswer (GetPlates ());
		InstanceAttribute<PlateManager>.Instance.Prepare (mSearchingAnswer.Generate ());
		Go ();
	}

	/// <summary>
	/// Takes the outcome of the last run, and either loads the next candidate and restarts, or
	/// finishes the search when GetNext returns null.
	/// </summary>
	public void SearchNext (bool result)
	{
		mSearchingAnswer.Report (result);
		int[] next = mSearchingAnswer.GetNext ();
		if (next != null)
		{
			InstanceAttribute<PlateManager>.Instance.Prepare (next);
			// Resets the hand count before the state restarts, so each candidate is scored from
			// zero.
			Retry ();
			state.Retry();
		}
		else
		{
			// No candidates remain: results are written out and both state flags are cleared,
			// ending autorun.
			mSearchingAnswer.Output();
			state.isSearchingAnswer = false;
			state.isAutorun = false;
		}
	}
 
	/// <summary>
	/// Leaves both the field and the dashboard at zero whenever this component is disabled.
	/// </summary>
	void OnDisable()
	{
		InstanceAttribute<DashboardManager>.Instance.SetHandCount (0, false);
		handCount = 0;
	}
}
