/*
 * Base class giving each derived MonoBehaviour type one static Instance, set in Awake or found in
 * the scene on first access.
 */
using UnityEngine;

public class SingletonMono<T> : MonoBehaviour where T: MonoBehaviour
{
    private static T _instance;

    protected virtual void Awake()
    {
        Instance = this as T;
    }

    public static T Instance { 
        get {
            if (_instance == null)
            {
                // Covers access from another object before this one's Awake has run.
                _instance = FindObjectOfType<T>();
            }
            return _instance;
        } 
        private set{
            _instance = value;
        }
    }

}
