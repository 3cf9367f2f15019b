using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class RandomElement : MonoBehaviour
{
    [SerializeField] private Transform messageParent;
    public List<GameObject> messageArray = new List<GameObject>();
    void Start()
    {
        // ДОБАВЛЯЕТ НОВЫЕ ИВЕНТЫ
        for (int i = 0; i < messageParent.childCount; i++)
        {
            Transform child = messageParent.GetChild(i);
            if (child != null)
            {
                messageArray.Add(child.gameObject);
            }
        }

        Debug.Log("Before removal: " + string.Join(", ", messageArray.Select(x => x.name)));

        // ЭТО ДЛЯ УДАЛЕНИЯ
        for (int i = messageArray.Count - 1; i >= 0; i--)
        {
            // The saved flags are keyed by the event's position among messageParent's children,
            // which is its index in this fresh list. Indices are walked from the end so that earlier
            // positions stay valid while removing.
            if (PlayerPrefs.GetInt($"Event_{i}", 0) == 1)
            {
                messageArray.RemoveAt(i);
            }
        }

        Debug.Log("After removal: " + string.Join(", ", messageArray.Select(x => x.name)));
    }
}
