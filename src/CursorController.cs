/*
 * Shows and unlocks the cursor, or hides and locks it, and returns whether the cursor was locked
 * before the change.
 */
using UnityEngine;

public class CursorController : MonoBehaviour
{
    // Курсор видим/не видим
    public bool isVisibleCursorAndLock(bool visible)
    {
        // Read before any change, so both branches return the lock state as it was on entry.
        bool wasLocked = Cursor.lockState == CursorLockMode.Locked;
        Cursor.visible = visible;
        if (visible)
        {
            Cursor.lockState = CursorLockMode.None;
            return wasLocked;
        }
        Cursor.lockState = CursorLockMode.Locked;
        return wasLocked;
    }
}
