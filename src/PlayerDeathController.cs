/*
 * Shows the pointer image at start. On death it swaps the pointer for the death image and calls
 * the CursorController with true.
 */
using UnityEngine;

public class PlayerDeathController : MonoBehaviour
{

    [SerializeField] private GameObject deathImg;
    [SerializeField] private GameObject pointImg;
    [SerializeField] private CursorController cursorController;

    private void Start()
    {
        pointImg.SetActive(true);
        deathImg.SetActive(false);    
    }

    public void PlayerDeath(bool isDeath)
    {
        pointImg.SetActive(false);
        deathImg.SetActive(true);
        cursorController.isVisibleCursorAndLock(true);
    }
}
