using UnityEngine;

public class MonoSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
    // Variables
    private static T m_Instance;
    /// <summary>
    /// Set in Awake; a subclass whose own Awake hides this one is found in the scene on first use.
    /// </summary>
    public static T Instance {
        get { 
            if (m_Instance == null)
                m_Instance = FindObjectOfType<T>();
            return m_Instance;
        }
    }

    protected void Awake()
    {
        m_Instance = this as T;
    }
}
