/*
 * Shows a door prompt and starts a scene transition. While the player's Rigidbody is in the
 * trigger, a mouse ray on transitLayer decides isTrigger by the Transit tag. Update then shows the
 * prompt. On interaction it activates the fade object and plays the first sound. When the flag is
 * false, the fade object and prompt are hidden each frame, and leaving the trigger clears the
 * flag.
 */
using UnityEngine;

public class TriggerTransitToMap : MonoBehaviour
{
    [Header("Layer на дверь")]
    [SerializeField] private LayerMask transitLayer;

    [Header("Текст взаимодействия с дверью")]
    [SerializeField] private GameObject interactTextTransit;
    
    [Header("Объект с переходной анимацией")]
    [SerializeField] private GameObject transitAnimateFading;
    
    private PlayerActionManager actionManagerTransit;
    
    [Header("Звуки")]
    [SerializeField] private Sounds sound;
    private bool isTrigger;

    void Start()
    {
        actionManagerTransit = PlayerActionManager.Instance;
        if (transitAnimateFading != null)
        {
            transitAnimateFading.SetActive(false);
        }
        if (interactTextTransit != null)
        {
            interactTextTransit.SetActive(false);
        }

    }
    private void OnTriggerStay(Collider other)
    {
        if(other.GetComponent<Rigidbody>() != null && other.CompareTag("Player"))
        {
            // The ray follows the mouse pointer and sees only transitLayer, so the prompt appears
            // only while the pointer is on a Transit collider inside the trigger.
            if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition),
                out RaycastHit hit, Mathf.Infinity, transitLayer))
            {
                if (hit.collider.CompareTag("Transit"))
                {
                    isTrigger = true;
                }
                else
                {
                    // A hit on transitLayer without the Transit tag clears the flag. A complete
                    // miss leaves it unchanged.
                    isTrigger = false;
                }
            }
        }
    }
    void Update()
    {
        StartTransitAnim(isTrigger);
    }

    private void StartTransitAnim(bool isTrigger)
    {
        if(isTrigger)
        {
            interactTextTransit.SetActive(true);

            if(actionManagerTransit.Interact())
            {
                // The fade object stays active only while isTrigger holds, since the else branch
                // turns it off every frame.
                transitAnimateFading.SetActive(true);
                sound.PlaySounds(sound.sounds[0], 1, 2);
            }
        }
        else
        {
            if (transitAnimateFading != null)
            {
                transitAnimateFading.SetActive(false);
            }
            if (interactTextTransit != null)
            {
                interactTextTransit.SetActive(false);
            }
        }
    }

    private void OnTriggerExit(Collider other)
    {
        // Any collider leaving clears the flag, not only the player.
        isTrigger = false;
    }
}
