using UnityEngine;

public class destroyMe : MonoBehaviour
{
    public float deathtimer = 10f;
    /// <summary>
    /// Accumulates scaled frame time, so a zero timeScale halts the countdown.
    /// </summary>
    float timer;
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        timer += Time.deltaTime;
        if (timer >= deathtimer) Destroy(gameObject);
    }
}
