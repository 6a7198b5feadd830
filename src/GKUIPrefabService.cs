/*
 * Looks up a prefab in an inspector-assigned list by exact object name and returns the first
 * match, or null when none matches.
 */
using System.Collections.Generic;
using UnityEngine;

public class GKUIPrefabService : MonoBehaviour
{
	public List<GameObject> GKUIPrefabs;
	
	void Start ()
	{
	
	}
	
	void Update ()
	{
	
	}

	public GameObject GKUIPrefab (string name)
	{
		foreach (var item in GKUIPrefabs) {
			if (item.name.Equals (name)) {
				return item;
			}
		}
		
		return null;
	}
}
