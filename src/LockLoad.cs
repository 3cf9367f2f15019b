/*
 * Keeps one copy of this object alive across scene loads, and later copies destroy themselves in
 * Start. The kept copy destroys itself once the active scene is named name_.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LockLoad : MonoBehaviour
{
    [SerializeField] private string name_;

    public static LockLoad instance;

    void Start()
    {
        if (instance != null)
        {
            Destroy(gameObject);
            return;
        }

        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    void Update()
    {
        if (SceneManager.GetActiveScene().name == name_)
        {
            Destroy(gameObject);
        }
    }
}
