using UnityEngine;

public class MonoSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
    // Variables
    private static T m_Instance;
    /// <summary>
    /// Nothing here assigns m_Instance, so the getter returns null unless another class sets it.
    /// </summary>
    public static T Instance {
        get { 
            return m_Instance;
        }
    }
}
