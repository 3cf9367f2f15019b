/*
 * Handles an interaction spot on the map. Entering its 2D trigger starts a coroutine that shows a
 * prompt each frame until the player interacts or leaves. On interaction it permanently disables
 * the wall and spot colliders through PlayerPrefs. After a 0.5 s pause it reveals a random unused
 * event from RandomElement, drops it from that shared list and marks it as used. Start restores
 * the disabled colliders on reload, and Update blocks map movement until the revealed event is
 * hidden.
 */
using System.Collections;
using UnityEngine;

public class Action_10 : MonoBehaviour
{
    [Header("Текст")]
    [SerializeField] private GameObject uiInteractTextMap;

    [Header("Ивент")]
    [SerializeField] private RandomElement events;

    [Header("Случайный ивент")]
    public GameObject arrayEvent;
    public string sceneEvent;

    [Header("Игрок")]
    [SerializeField] private PlayerMoveMapController playerMoveMapController;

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
        uiInteractTextMap.SetActive(false);
        if (wall.GetComponent<BoxCollider2D>() != null && action.GetComponent<BoxCollider2D>() != null)
        {
            // The default passed is the unset use field, not "use", so only keys that were
            // actually saved as "use" disable the colliders.
            if (PlayerPrefs.GetString("WallCollider_Action_10", use) == "use" && PlayerPrefs.GetString("ActionCollider_Action_10", use) == "use")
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
            // Each entry starts a coroutine that polls until isTrigger turns false.
            StartCoroutine(ActivateEvent());
        }
    }
    private IEnumerator ActivateEvent()
    {
        while(isTrigger)
        {
            uiInteractTextMap.SetActive(true);

            if (actionManagerTransit.Interact())
            {
                // Clearing the flag first makes this the last pass of the loop, so the interaction
                // is handled once per entry.
                isTrigger = false;
                if (wall.GetComponent<BoxCollider2D>() != null && action.GetComponent<BoxCollider2D>() != null)
                {
                    use = "use";
                    PlayerPrefs.SetString("WallCollider_Action_10", use);
                    PlayerPrefs.SetString("ActionCollider_Action_10", use);
                    wall.GetComponent<BoxCollider2D>().enabled = false;
                    action.GetComponent<BoxCollider2D>().enabled = false;
                    PlayerPrefs.Save();
                }
                uiInteractTextMap.SetActive(false);
                // After the pause the event is picked regardless of where the player is now.
                yield return new WaitForSeconds(0.5f);
                RandomEventActivate();

            }
            yield return null;
        }
    }
    private void RandomEventActivate()
    {
        if (events.messageArray.Count > 0)
        {
            // The upper bound is exclusive, so every index of the current list can be chosen. For
            // example, a count of 4 gives 0 to 3.
            eventCheck = Random.Range(0, events.messageArray.Count);
            arrayEvent = events.messageArray[eventCheck];
            arrayEvent.SetActive(true);
            // The list entry is removed by the same index, and arrayEvent keeps the reference that
            // the saved key is built from.
            DeleteEvent(eventCheck);
        }
    }

    private void DeleteEvent(int _event)
    {
        if (events.messageArray != null && events.messageArray.Count > 0)
        {
            events.messageArray.RemoveAt(_event);
            // The key stores the event's position among its parent's children, and RandomElement
            // reads it back as an index in a fresh list, which is that same position.
            PlayerPrefs.SetInt($"Event_{arrayEvent.transform.GetSiblingIndex()}", 1);
            PlayerPrefs.Save();
            EventSave();
        }
    }
    public void EventSave()
    {

    }

    void Update()
    {
        if (arrayEvent != null)
        {
            // Movement on the map stays locked until the chosen event object is deactivated; then
            // the spot lets go of it, so a later spot's lock holds.
            if (arrayEvent.activeInHierarchy)
            {
                playerMoveMapController.canMove = false;
            }
            else
            {
                playerMoveMapController.canMove = true;
                arrayEvent = null;
            }
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        // Any collider leaving clears the flag, not only the player; the coroutine stops at its
        // next check.
        isTrigger = false;
        if (uiInteractTextMap != null)
        {
            uiInteractTextMap.SetActive(false);
        }

    }


}
