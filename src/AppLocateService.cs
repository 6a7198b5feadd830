/*
 * Exposes a LocateService reference, assigned in the Unity inspector, so other code can reach it
 * as a service.
 */
using UnityEngine;
using GameKit;

public class AppLocateService : MonoBehaviour
{
    [SerializeField]
    public LocateService locate;
}
