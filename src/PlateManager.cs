/*
 * Keeps the row of plates and lets the player select a contiguous run of them and drag it
 * sideways. Prepare rebuilds the row. Select extends the run outward from touched plates. Move
 * follows the pointer and, when the run passes half a plate over a neighbour, tweens that
 * neighbour to the run's other end and renumbers placeIds. MoveEnd snaps the run back to its slots
 * and reports whether it ended somewhere new. mPlacedPlates is re-sorted after each swap, so list
 * index equals placeId.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class PlateManager : InstanceAttribute<PlateManager> {
	/// <summary>
	/// This is a float used as a count. The loops compare ints against it, and CreatePlates reads
	/// plateIds[0] through plateIds[9].
	/// </summary>
	public const float PlaceCount = 10;
	/// <summary>
	/// Place i sits at PlatePosition * i, which is one unit apart along x.
	/// </summary>
	private readonly Vector3 PlatePosition = new Vector3(1, 0, 0);
	private List<Plate> mPlacedPlates;
	/// <summary>
	/// Holds either nothing or exactly two entries: index 0 is the leftmost selected plate and
	/// index 1 the rightmost. After the first touch, both entries are the same plate.
	/// </summary>
	private List<Plate> mSelectedPlates;
	private bool mIsMoved = false;
	/// <summary>
	/// While true, Select ignores touches. OnFinishedTweenMoving clears it when the neighbour's
	/// tween ends.
	/// </summary>
	private bool mIsTweenMoving = false;
	/// <summary>
	/// A zero vector means no drag has started. The first Move call records the pointer here
	/// instead of moving anything.
	/// </summary>
	private Vector3 mMovingPosition = new Vector3();
	/// <summary>
	/// The left end's place when the drag began. MoveEnd compares against it.
	/// </summary>
	private int mMovingPlaceId;

	public List<Plate> PlacedPlates {
		get { return mPlacedPlates; }
	}
	
	public void Prepare(int[] plateIds = null) {
		mIsMoved = false;
		mIsTweenMoving = false;
		mMovingPosition = new Vector3();
		DestroyPlates();
		CreatePlates(plateIds);
		mSelectedPlates = new List<Plate>();
	}

	private void DestroyPlates() {
		foreach (Transform child in transform) {
			Destroy(child.gameObject);
		}
	}

	private void CreatePlates(int[] plateIds = null) {
		// With no explicit ids, the current stage's layout is used.
		if (plateIds == null) {
			plateIds = InstanceAttribute<StageManager>.Instance.GetPlates();
		}
		mPlacedPlates = new List<Plate>();
		for (int i=0; i<PlaceCount; i++) {
			Plate plate = Plate.Create(transform, plateIds[i], PlatePosition * i);
			plate.placeId = i;
			mPlacedPlates.Add(plate);
		}
	}
	
	public void Select(GameObject gameObject) {
		Plate plate = Plate.Get(gameObject);
		if (!plate.movable) {
			return;
		}
		if (mIsTweenMoving) {
			return;
		}
		// The first touch stores the plate twice, so both ends exist. Later touches only widen the
		// run: a touch left of index 0 moves the left end, a touch right of index 1 moves the
		// right end, and a touch inside the run does nothing.
		if (mSelectedPlates.Count == 0) {
			mSelectedPlates.Add(plate);
			mSelectedPlates.Add(plate);
			SelectPlaces(true);
		} else if (mSelectedPlates[0].placeId > plate.placeId) {
			mSelectedPlates[0] = plate;
			SelectPlaces(false);
		} else if (mSelectedPlates[1].placeId < plate.placeId) {
			mSelectedPlates[1] = plate;
			SelectPlaces(true);
		}
	}

	/// <summary>
	/// Walks from the fixed end toward the moved end. The step `plate2 - plate1` is +1 going
	/// forward and -1 going backward, and the loop includes the far end. It stops at the first
	/// immovable plate and pulls the moved end back to the last movable one. Example: the run
	/// starts at 2, the touch is at 6 and plate 5 is locked, so plates 2 to 4 get selected and
	/// index 1 becomes plate 4.
	/// </summary>
	private void SelectPlaces(bool isForward) {
		if (mSelectedPlates.Count > 0) {
			int plate1, plate2;
			if (isForward) {
				plate1 = 0; plate2 = 1;
			} else {
				plate1 = 1; plate2 = 0;
			}
			if (mSelectedPlates[plate1].placeId == mSelectedPlates[plate2].placeId) {
				mSelectedPlates[plate1].Select();
			} else {
				for (int i=mSelectedPlates[plate1].placeId; i!=mSelectedPlates[plate2].placeId+(plate2-plate1); i+=(plate2-plate1)) {
					if (mPlacedPlates[i].movable) {
					mPlacedPlates[i].Select(); } else {
						int j = i - (plate2-plate1);
						mSelectedPlates[plate2] = mPlacedPlates[j];
						break;
					}
				}
				
			}
			SoundFXManager.Play("select");
		}
	}
	
	public void Unselect() {
		if (mSelectedPlates.Count > 0) {
			// Ends are inclusive, so a single-plate selection unselects that one plate.
			for (int i=mSelectedPlates[0].placeId; i<=mSelectedPlates[1].placeId; i++) {
				mPlacedPlates[i].Unselect();
			}
		}
		mSelectedPlates = new List<Plate>();
	}
	
	public void Move()
	{
		if (mSelectedPlates.Count > 0) {
			if (mMovingPosition == new Vector3()) {
				mMovingPosition = Camera.main.ScreenToWorldPoint(InputInterface.position);
				mMovingPlaceId = mSelectedPlates[0].placeId;
			} else {
				Vector3 screenPosition = Camera.main.ScreenToWorldPoint(InputInterface.position);
				for (int i=mSelectedPlates[0].placeId; i<=mSelectedPlates[1].placeId; i++) {
					Vector3 position = mPlacedPlates[i].transform.position;
					// The whole run shifts by the pointer's x change since the previous call. y
					// and z stay as they are.
					mPlacedPlates[i].transform.position = new Vector3(position.x + screenPosition.x - mMovingPosition.x, position.y, position.z);
				}
				
				// Dragging left: if the movable neighbour left of the run is within half a spacing
				// of the run's left plate, it tweens to the run's right slot and takes that
				// placeId. Each run plate's placeId then drops by one, for example a run of 3 to 5
				// becomes 2 to 4 and the neighbour becomes 5. mSelectedPlates holds the plates
				// themselves, so its ends shift too.
				if (mMovingPosition.x > screenPosition.x) {
					// NOTE: move left
					if (mSelectedPlates[0].placeId != 0) {
						Plate wPlate = mPlacedPlates[mSelectedPlates[0].placeId-1];
						if (wPlate.movable) {
							Vector3 wPosition = wPlate.transform.position;
							Vector3 selectedPosition = mSelectedPlates[0].transform.position;
							if (wPosition.x > selectedPosition.x - PlatePosition.x * 0.5f) {
								mIsTweenMoving = true;
								iTween.MoveTo(wPlate.gameObject, iTween.Hash(
									"position", transform.position + PlatePosition * mSelectedPlates[1].placeId,
									"time", 0.3f,
									"oncomplete", "OnFinishedTweenMoving",
									"oncompletetarget", this.gameObject));
								wPlate.placeId = mSelectedPlates[1].placeId;
								for (int i=mSelectedPlates[0].placeId; i<=mSelectedPlates[1].placeId; i++) {
									mPlacedPlates[i].placeId -= 1;
								}
								// Re-sorting restores index equals placeId, which every later
								// mPlacedPlates[i] lookup relies on.
								mPlacedPlates.Sort(delegate(Plate a, Plate b) {
									return a.placeId - b.placeId;});
								mIsMoved = true;
							}
						}
					}
				} else if (mMovingPosition.x < screenPosition.x && mSelectedPlates[1].placeId != (PlaceCount - 1)) {
					// NOTE: move right
					Plate ePlate = mPlacedPlates[mSelectedPlates[1].placeId+1];
					if (ePlate.movable) {
						Vector3 ePosition = ePlate.transform.position;
						Vector3 selectedPosition = mSelectedPlates[1].transform.position;
						if (ePosition.x < selectedPosition.x + PlatePosition.x * 0.5f) {
							mIsTweenMoving = true;
							iTween.MoveTo(ePlate.gameObject, iTween.Hash(
								"position", transform.position + PlatePosition * mSelectedPlates[0].placeId,
								"time", 0.3f,
								"oncomplete", "OnFinishedTweenMoving",
								"oncompletetarget", this.gameObject));
							// The loop bound is re-read each pass, and the right end's id grows
							// inside the loop, so the loop also reaches this neighbour. Example
							// with a run of 3 to 5: the neighbour at 6 is set to 2, then plates 3
							// to 5 become 4 to 6, and index 6 (the neighbour) is raised to 3. That
							// matches the tween target, slot 3.
							ePlate.placeId = mSelectedPlates[0].placeId-1;
							for (int i=mSelectedPlates[0].placeId; i<=mSelectedPlates[1].placeId; i++) {
								mPlacedPlates[i].placeId += 1;
							}
							mPlacedPlates.Sort(delegate(Plate a, Plate b) {
								return a.placeId - b.placeId;});
							mIsMoved = true;
						}
					}
				}
				// Stored every call, so each move applies only the latest delta.
				mMovingPosition = screenPosition;
			}
		}
	}
	
	private void OnFinishedTweenMoving() {
		mIsTweenMoving = false;
	}
	
	/// <summary>
	/// Returns true only if a swap happened and the run's left end differs from where the drag
	/// began; in that case the selection is also cleared. Example: dragging a run from 3 left to 2
	/// and then back to 3 returns false and keeps the selection.
	/// </summary>
	public bool MoveEnd() {
		if (mMovingPosition != new Vector3()) {
			for (int i=mSelectedPlates[0].placeId; i<=mSelectedPlates[1].placeId; i++) {
				// Snaps the dragged plates back to their exact slots. Using i is valid because the
				// list is sorted by placeId.
				mPlacedPlates[i].transform.localPosition = PlatePosition * i;
			}
		}
		bool result = false;
		if (mIsMoved) {
			bool isAlreadyPlaced = mMovingPlaceId == mSelectedPlates[0].placeId;
			if (!isAlreadyPlaced) {
				for (int i=mSelectedPlates[0].placeId; i<=mSelectedPlates[1].placeId; i++) {
					mPlacedPlates[i].Unselect();
				}
				mSelectedPlates = new List<Plate>();
				result = true;
			}
		}
		mIsMoved = false;
		mMovingPosition = new Vector3();
		return result;
	}
	
	public override string ToString() {
		if (mPlacedPlates == null) {
			return string.Empty;
		}
		StringBuilder builder = new StringBuilder();
		foreach (Plate plate in mPlacedPlates) {
			builder.Append(plate.id.ToString().PadLeft(2)).Append(",");
		}

		if (builder.Length <= 0) {
			return string.Empty;
		}

		// Drops the trailing comma, so ids 3 and 12 give " 3,12". Each id is padded to two
		// characters.
		return builder.ToString().Substring(0, builder.Length - 1);
	}

	public int[] ToArray() {
		if (mPlacedPlates == null) {
			return new int[0];
		}
		// The array is indexed by placeId, so the output follows place order whatever the list
		// order is.
		int[] ids = new int[10];
		foreach (Plate plate in mPlacedPlates) {
			ids[plate.placeId] = plate.id;
		}
		return ids;
	}
	
	public static string ToString(int[] plates) {
		StringBuilder builder = new StringBuilder();
		foreach (int plate in plates) {
			builder.Append(plate.ToString().PadLeft(2)).Append(",");
		}
		
		if (builder.Length <= 0) {
			return string.Empty;
		}
		
		return builder.ToString().Substring(0, builder.Length - 1);
	}
}
