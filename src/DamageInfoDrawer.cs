/*
 * Shows short text labels that drift by moveVector and fade out over hideTime seconds. A static
 * entry point forwards calls to the single live instance. Labels are pooled: a faded label is
 * deactivated into the inactive list, and that list is reused before any new prefab copy is
 * instantiated. Only labels in the active list are moved and faded each frame.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DamageInfoDrawer : MonoBehaviour
{
    public Vector3 moveVector = Vector3.up;
    public float hideTime = 1;
    public Text prefab;

    private List<Text> activeList = new List<Text>();
    private List<Text> inactiveList = new List<Text>();

    /// <summary>
    /// This is set by whichever drawer woke most recently and cleared when that drawer is
    /// destroyed.
    /// </summary>
    private static DamageInfoDrawer instance;

    public static void AddInfo(string text, Color color, Vector3 pos, Vector3 look)
    {
        // Calls made while no drawer exists are dropped silently.
        if (instance == null) return;

        instance.SpawnInfo(text, color, pos, look);
    }

    private void Awake()
    {
        instance = this;
    }
    private void OnDestroy()
    {
        instance = null;
    }

    private Color tempColor;
    private Text tempText;

    void SpawnInfo(string text, Color color, Vector3 pos, Vector3 look)
    {
        Text obj;

        if (inactiveList.Count > 0)
        {
            obj = inactiveList[0];
            obj.gameObject.SetActive(true);
            inactiveList.RemoveAt(0);
        }
        else
        {
            // New copies are parented under the drawer, and the prefab's scale is reapplied after
            // parenting.
            obj = Instantiate(prefab);
            obj.transform.SetParent(transform);
            obj.transform.localScale = prefab.transform.localScale;
        }

        obj.transform.position = pos;
        // Aims at pos mirrored away from look, so the label's forward points directly away from
        // the look position.
        obj.transform.LookAt(pos - (look - pos));
        obj.color = color;
        obj.text = text;
        activeList.Add(obj);
    }

    private void Update()
    {
        // Walks backwards so that RemoveAt does not skip the element that follows.
        for (int i = activeList.Count - 1; i > -1; i--)
        {
            tempText = activeList[i];
            tempColor = tempText.color;

            if (tempColor.a <= 0)
            {
                activeList.RemoveAt(i);
                tempText.gameObject.SetActive(false);
                inactiveList.Add(tempText);
                tempText = null;
            }
            else
            {
                tempText.transform.position += moveVector * Time.deltaTime;

                // Alpha falls by 1/hideTime per second. With hideTime 1, an opaque label reaches 0
                // after one second and is pooled on the next frame.
                tempColor.a -= Time.deltaTime / hideTime;
                if (tempColor.a < 0)
                    tempColor.a = 0;

                tempText.color = tempColor;
            }
        }
    }
}
