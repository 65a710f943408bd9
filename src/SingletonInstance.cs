/*
 * Keeps the first found instance of T in a static field that GetInstance returns. Any later copy
 * destroys its own GameObject.
 */
using UnityEngine;

public class SingletonInstance<T> : MonoBehaviour where T : MonoBehaviour
{
    protected static T instance;

    void Awake()
    {
        if (instance == null)
        {
            instance = (T)FindObjectOfType(typeof(T));
        }
        else
        {
            // Destroy takes effect at the end of the frame, so OnInitialize still runs on a
            // duplicate.
            Destroy(gameObject);
        }
        OnInitialize();
    }

    public static T GetInstance()
    {
        return instance;
    }

    protected virtual void OnInitialize()
    {

    }

    protected virtual void OnDestroy()
    {

    }
}
