/*
 * Hands a UI button press to the dashboard's idle handler.
 */
using UnityEngine;

public class Btns : MonoBehaviour
{
    public void OnIdle()
    {
        DashboardManager.Instance.Idle();
    }
}
