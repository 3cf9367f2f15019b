/*
 * Makes this map spot a one-time interaction. While the player is inside its trigger, a prompt
 * shows and a coroutine polls the action manager each frame. Interacting disables the wall and
 * action colliders and saves that in PlayerPrefs, and Start reapplies it on later loads. Half a
 * second later a random event object is shown and removed from the list. Update then locks
 * movement while that object stays active.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using Random = UnityEngine.Random;
using UnityEngine.SceneManagement;

public class Action_14 : MonoBehaviour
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

    /// <summary>
    /// Stays null until an interaction happens in this session, then holds "use", the value saved
    /// under both keys.
    /// </summary>
    private string use;

    void Start()
    {
        actionManagerTransit = PlayerActionManager.Instance;

        uiInteractTextMap.SetActive(false);

        // Both colliders stay enabled unless both components exist and both saved keys hold "use".
        if (wall.GetComponent<BoxCollider2D>() != null && action.GetComponent<BoxCollider2D>() != null &&
            PlayerPrefs.GetString("WallCollider_Action_14", use) == "use" && PlayerPrefs.GetString("ActionCollider_Action_14", use) == "use")
        {
            wall.GetComponent<BoxCollider2D>().enabled = false;
            action.GetComponent<BoxCollider2D>().enabled = false;
        }
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.GetComponent<Rigidbody2D>() != null && collision.CompareTag("Player"))
        {
            isTrigger = true;

            StartCoroutine(ActivateEvent());
        }
    }

    IEnumerator ActivateEvent()
    {
        while (isTrigger)
        {
            uiInteractTextMap.SetActive(true);

            // Clearing isTrigger first makes this the loop's last pass, so one entry fires the
            // interaction only once.
            if (actionManagerTransit.Interact())
            {
                isTrigger = false;

                if (wall.GetComponent<BoxCollider2D>() != null && action.GetComponent<BoxCollider2D>() != null)
                {
                    use = "use";

                    PlayerPrefs.SetString("WallCollider_Action_14", use);
                    PlayerPrefs.SetString("ActionCollider_Action_14", use);

                    wall.GetComponent<BoxCollider2D>().enabled = false;
                    action.GetComponent<BoxCollider2D>().enabled = false;

                    PlayerPrefs.Save();
                }

                uiInteractTextMap.SetActive(false);

                yield return new WaitForSeconds(0.5f);

                RandomEventActivate();
            }

            yield return null;
        }
    }

    void RandomEventActivate()
    {
        if (events.messageArray.Count > 0)
        {
            // Random.Range with int bounds excludes the maximum, so with three entries the draw is
            // 0, 1 or 2. Removing the drawn entry leaves two for later draws.
            eventCheck = Random.Range(0, events.messageArray.Count);
            arrayEvent = events.messageArray[eventCheck];
            arrayEvent.SetActive(true);

            DeleteEvent(eventCheck);
        }
    }

    void DeleteEvent(int _event)
    {
        if (events.messageArray != null && events.messageArray.Count > 0)
        {
            events.messageArray.RemoveAt(_event);
            // The key uses the object's position among its parent's children, not its list slot,
            // so a third child saves "Event_2". arrayEvent must already be set when this runs.
            PlayerPrefs.SetInt("Event_" + arrayEvent.transform.GetSiblingIndex().ToString(), 1);
            PlayerPrefs.Save();
            EventSave();
        }
    }

    public void EventSave() { }

    void Update()
    {
        // Movement is locked only while the chosen event object is active and is freed once it is
        // hidden, when the spot lets go of it so a later spot's lock holds. While no event is
        // chosen, canMove is left alone.
        if (arrayEvent != null)
        {
            // activeInHierarchy is also false when a parent is inactive, so hiding a parent of the
            // event object frees movement too.
            if (arrayEvent.activeInHierarchy == true) playerMoveMapController.canMove = false;
            else { playerMoveMapController.canMove = true; arrayEvent = null; }
        }
    }

    void OnTriggerExit2D(Collider2D collision)
    {
        // Any collider leaving clears the flag, with no tag check, and the coroutine ends at its
        // next loop test.
        isTrigger = false;

        if (uiInteractTextMap != null)
        {
            uiInteractTextMap.SetActive(false);
        }
    }
}
