/*
 * Shows an interaction prompt while the player is inside this trigger, and a coroutine polls the
 * action manager each frame. Interacting hides the prompt and, half a second later, loads the
 * "Boss Arena" scene; nothing is saved first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using Random = UnityEngine.Random;
using UnityEngine.SceneManagement;

public class Action_16 : MonoBehaviour
{
    [Header("Текст")]
    [SerializeField] private GameObject uiInteractTextMap;

    private PlayerActionManager actionManagerTransit;

    public bool isTrigger;

    void Start()
    {
        actionManagerTransit = PlayerActionManager.Instance;

        uiInteractTextMap.SetActive(false);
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

            if (actionManagerTransit.Interact())
            {
                // Clearing the flag first ends the loop after this pass, so the scene load is
                // requested once per entry.
                isTrigger = false;

                uiInteractTextMap.SetActive(false);

                yield return new WaitForSeconds(0.5f);

                SceneManager.LoadScene("Boss Arena");
            }

            yield return null;
        }
    }

    void OnTriggerExit2D(Collider2D collision)
    {
        // Any collider leaving stops the loop, with no tag check.
        isTrigger = false;

        if (uiInteractTextMap != null)
        {
            uiInteractTextMap.SetActive(false);
        }
    }
}
