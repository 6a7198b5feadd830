using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A MonoBehaviour driven by an enum: each state may have a handler run every FixedUpdate and one
/// run every Update.
/// </summary>
public class StatefulObject : MonoBehaviour {

	private Array mStates;
	private Dictionary<object, Action> mFixedUpdates = new Dictionary<object, Action>();
	private Dictionary<object, Action> mUpdates = new Dictionary<object, Action>();

	/// <summary>
	/// The current value of the enum given to EnableState.
	/// </summary>
	public object state { get; protected set; }

	/// <summary>
	/// Starts at the enum's first declared value.
	/// </summary>
	protected void EnableState(Type enumType) {
		mStates = Enum.GetValues(enumType);
		state = mStates.GetValue(0);
	}

	protected void AddState(object state, Action fixedUpdate, Action update = null) {
		mFixedUpdates[state] = fixedUpdate;
		mUpdates[state] = update;
	}

	/// <summary>
	/// Moves to the next value in declaration order; the last value stays.
	/// </summary>
	protected void GoNext() {
		int index = Array.IndexOf(mStates, state);
		if (index + 1 < mStates.Length) {
			state = mStates.GetValue(index + 1);
		}
	}

	protected void FixedUpdate() {
		Run(mFixedUpdates);
	}

	protected void Update() {
		Run(mUpdates);
	}

	private void Run(Dictionary<object, Action> handlers) {
		// Only the handler of the state current now runs, even if it changes the state.
		Action handler;
		if (state != null && handlers.TryGetValue(state, out handler) && handler != null) {
			handler();
		}
	}
}

#region 各ステート
public enum State { Prepare, Opening, Replace, Go, Going, Clear, Gameover, WinningRun, StaffRoll }
public enum PresonerState { Stop, Start, Run, MoveRight, MoveUp, MoveDown, Eat, Die }
public enum BallState { Standby, Sleep, WakeUp, Run, Stop, Die }
public enum BomState { None, Lighted, Exploded, Gone }
public enum CheeseState { None, Eating, Eaten }
public enum KillerState { None, Delay, Fly }
public enum JackState { None, Delay, Standby, Work }
public enum SpringState { None, Stop, Collapse }
public enum ClockState { None, Prepare, Ready, Go, Stop }
public enum PresonerSensorType { Right, Up }
public enum PresonerSensorState { Enter, Stay, Exit }
#endregion
