/*
 * Switches its child collider on for a new attempt and off when the ball launches.
 */
using UnityEngine;

public class Stopper : MonoBehaviour
{
    private Collider2D mCollider2D
    {
        get { return GetComponentInChildren<Collider2D>(); }
    }

    public void Init()
    {
        mCollider2D.enabled = true;
    }

    public void Bomb()
    {
        mCollider2D.enabled = false;
    }
}
