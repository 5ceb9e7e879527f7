using UnityEngine;

/// <summary>
/// MonoBehaviour singleton: the live instance, else one found in the scene, else a new object named
/// after T carrying it. The instance is kept across scene changes.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T _instance = null;

    public static T Instance
    {
        get
        {
            // Unity's null rule: a destroyed instance compares equal to null.
            if (_instance == null)
            {
                _instance = FindObjectOfType<T>();

                if (_instance == null)
                {
                    _instance = new GameObject(typeof(T).Name).AddComponent<T>();
                }

                DontDestroyOnLoad(_instance.gameObject);
            }

            return _instance;
        }
    }
}
