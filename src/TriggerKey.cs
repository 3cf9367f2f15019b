/*
 * Opens a door with a key. OnTriggerStay sets isThisKey when an active object with a Rigidbody and
 * the name nameKey is inside. Update then shows the prompt and, on interaction, makes the door's
 * Rigidbody non-kinematic and hides the key. Any exit clears the flag, and a key still inside sets
 * it again on its next stay.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
public class TriggerKey : MonoBehaviour
{
    [Header("Объект котоый мы открываем")]
    [SerializeField] private GameObject door;

    [Header("Название ключа")]
    [SerializeField] private string nameKey;

    [Header("Ключ")]
    [SerializeField] private GameObject key;

    [Header("Замочная скважина")]
    private PlayerActionManager playerActionManager;

    [Header("Текст взаимодействия")]
    [SerializeField] private GameObject interactTextKey;
    [SerializeField] private bool isThisKey;

    void Start()
    {
        playerActionManager = PlayerActionManager.Instance;
        interactTextKey.SetActive(false);
    }

    private void OnTriggerStay(Collider other)
    {
        if (other.gameObject.activeInHierarchy && other.GetComponent<Rigidbody>() != null)
        {
            // The match is by the object's exact name, not its tag or type.
            if (other.name == nameKey)
            {
                isThisKey = true;
            }
        }
    }
    private void Open(bool isThisKey)
    {
        if (isThisKey)
        {
            interactTextKey.SetActive(true);
            if (playerActionManager.Interact())
            {
                // A non-kinematic body lets physics move the door.
                door.GetComponent<Rigidbody>().isKinematic = false;
                key.SetActive(false);
            }
        }
        else
        {
            if (interactTextKey != null)
            {
                interactTextKey.SetActive(false);
            }
        }
    }

    void Update()
    {
        Open(isThisKey);
    }

    private void OnTriggerExit(Collider other)
    {
        isThisKey = false;
    }
}
