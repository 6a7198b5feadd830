/*
 * Item classes carry each item type's placement data. ItemManager, a singleton, clears and
 * recreates those items as its children in Prepare, and in Go it notifies each child that
 * implements IItemNotifyReceiver.
 */
using UnityEngine;
using System.Collections.Generic;

public class Item {
	public Vector2 position;
	
	public Item(Vector2 position) {
		this.position = position;
	}
}

public class BomItem : Item {
	public float delay;
	public BomItem(Vector2 position, float delay) : base(position) {
		this.delay = delay;
	}
}

public class SpringItem : Item {
	public int placeId;
	
	public SpringItem(int placeId) : base(Vector2.zero) {
		this.placeId = placeId;
	}
}

public class CheeseItem : Item {
	public float delay;
	public CheeseItem(Vector2 position, float delay) : base(position) {
		this.delay = delay;
	}
}

public class KillerItem : Item {
	public float height;
	public float delay;
	
	/// <summary>
	/// Position stays zero; Killer.Create places the item from height instead.
	/// </summary>
	public KillerItem(float height, float delay) : base(Vector2.zero) {
		this.height = height;
		this.delay = delay;
	}
}

public class JackItem : Item {
	
	public int placeId;
	public float delay;
	
	/// <summary>
	/// Position stays zero; Jack.Create derives x from placeId.
	/// </summary>
	public JackItem(int placeId, float delay) : base(Vector2.zero) {
		this.placeId = placeId;
		this.delay = delay;
	}
}

public class ItemManager : InstanceAttribute<ItemManager> {
	
	public void Prepare(){
		DestroyItems();
		CreateItems();
	}
	
	public void Go() {
		foreach (Transform child in transform) {
			// Only the first MonoBehaviour on each child is checked, so a receiver that isn't the
			// first one is skipped.
			IItemNotifyReceiver receiver = child.GetComponent<MonoBehaviour>() as IItemNotifyReceiver;
			
			if (receiver != null) {
				receiver.StartPresoner();
			}
		}
	}
	
	private void CreateItems() {
		List<Item> items = InstanceAttribute<StageManager>.Instance.GetItems();
		
		if (items == null) {
			return;
		}
		
		// Creates each item
		foreach (Item item in items) {
			// Exact type comparison: a subclass of any of these types matches no branch and is not
			// created.
			if (item.GetType() == typeof(BomItem)) {
				Bom.Create(transform, (BomItem)item);
			} else if (item.GetType() == typeof(SpringItem)) {
				Spring.Create(transform, (SpringItem)item);
			} else if (item.GetType() == typeof(CheeseItem)) {
				Cheese.Create(transform, (CheeseItem)item);
			} else if (item.GetType() == typeof(KillerItem)){
				Killer.Create(transform, (KillerItem)item);
			} else if (item.GetType() == typeof(JackItem)){
				Jack.Create(transform, (JackItem)item);
			}
		}
	}
	
	private void DestroyItems() {
		foreach (Transform child in transform) {
			// Destroy takes effect at the end of the frame, so until then the old children stay
			// under this transform next to the new ones.
			Destroy(child.gameObject);
		}
	}
}
