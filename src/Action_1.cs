/*
 * A map spot that reacts to the player's 2D trigger. While the player is inside, a coroutine shows
 * a prompt and checks for interaction each frame. On interaction it turns off the wall and its own
 * collider and saves that in PlayerPrefs. Half a second later it activates one randomly picked
 * event from the RandomElement list, removes it from the list and saves a flag for it. Start
 * reapplies the saved collider state, and Update keeps map movement locked while the picked event
 * is visible.
 */
using System.Collections;
using UnityEngine;

public class Action_1 : MonoBehaviour
{
    [Header("Текст")]
    [SerializeField] private GameObject uiInteractTextMap_1;

    [Header("Ивент")]
    [SerializeField] private RandomElement events_1;

    [Header("Случайный ивент")]
    public GameObject arrayEvent_1;

    [Header("Игрок")]
    [SerializeField] private PlayerMoveMapController playerMoveMapController_1;

    private int eventCheck;
    private int eventScene;
    [Header("Стена")]
    [SerializeField] private Transform wall;
    [Header("Action")]
    [SerializeField] private Transform action;
    private PlayerActionManager actionManagerTransit;

    public bool isTrigger;

    string use;
    void Start()
    {
        actionManagerTransit = PlayerActionManager.Instance;
        uiInteractTextMap_1.SetActive(false);
        if (wall.GetComponent<BoxCollider2D>() != null && action.GetComponent<BoxCollider2D>() != null)
        {
            // An unsaved key returns the default, which here is the field's unset value rather
            // than "use". The colliders stay on unless both keys were written.
            if (PlayerPrefs.GetString("WallCollider_Action_1", use) == "use" && PlayerPrefs.GetString("ActionCollider_Action_1", use) == "use")
            {
                wall.GetComponent<BoxCollider2D>().enabled = false;
                action.GetComponent<BoxCollider2D>().enabled = false;
            }
        }

    }
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.GetComponent<Rigidbody2D>() != null && collision.CompareTag("Player"))
        {
            isTrigger = true;
            // The coroutine keeps looping while isTrigger holds; leaving the trigger or
            // interacting clears the flag and ends it.
            StartCoroutine(ActivateEvent());
        }
    }
    private IEnumerator ActivateEvent()
    {
        while (isTrigger)
        {
            uiInteractTextMap_1.SetActive(true);

            if (actionManagerTransit.Interact())
            {
                // The flag is cleared before the wait, so the loop stops after this pass and one
                // entry yields at most one event.
                isTrigger = false;
                if (wall.GetComponent<BoxCollider2D>() != null && action.GetComponent<BoxCollider2D>() != null)
                {
                    use = "use";
                    PlayerPrefs.SetString("WallCollider_Action_1", use);
                    PlayerPrefs.SetString("ActionCollider_Action_1", use);
                    wall.GetComponent<BoxCollider2D>().enabled = false;
                    action.GetComponent<BoxCollider2D>().enabled = false;
                    PlayerPrefs.Save();
                }
                uiInteractTextMap_1.SetActive(false);
                // The event still fires after the wait even if the player has left, because
                // nothing rechecks isTrigger.
                yield return new WaitForSeconds(0.5f);
                RandomEventActivate();

            }
            yield return null;
        }
    }
    private void RandomEventActivate()
    {
        if (events_1.messageArray.Count > 0)
        {
            // The integer Random.Range excludes its upper bound: with 3 events left, it picks 0, 1
            // or 2.
            eventCheck = Random.Range(0, events_1.messageArray.Count);
            arrayEvent_1 = events_1.messageArray[eventCheck];
            arrayEvent_1.SetActive(true);
            // The same index removes the picked object from the list, while arrayEvent_1 still
            // holds it so its sibling index can be saved.
            DeleteEvent(eventCheck);
        }
    }

    private void DeleteEvent(int _event)
    {
        if (events_1.messageArray != null && events_1.messageArray.Count > 0)
        {
            events_1.messageArray.RemoveAt(_event);
            // The saved flag uses the event's position among its parent's children, the index
            // RandomElement reads back on reload.
            PlayerPrefs.SetInt($"Event_{arrayEvent_1.transform.GetSiblingIndex()}", 1);
            PlayerPrefs.Save();
        }
    }

    void Update()
    {
        // Movement is locked while the chosen event is shown and released once it is hidden, when
        // the spot lets go of it so a later spot's lock holds. Nothing happens while no event is
        // chosen.
        if (arrayEvent_1 != null)
        {
            if (arrayEvent_1.activeInHierarchy)
            {
                playerMoveMapController_1.canMove = false;
            }
            else
            {
                playerMoveMapController_1.canMove = true;
                arrayEvent_1 = null;
            }
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        // No tag check here, so any collider leaving clears the flag; the coroutine ends at its
        // next loop test.
        isTrigger = false;
        if (uiInteractTextMap_1 != null)
        {
            uiInteractTextMap_1.SetActive(false);
        }

    }


}
