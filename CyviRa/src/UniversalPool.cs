/*
 * Recycles instances per prefab. GetInstance reuses a parked instance, or instantiates a new one
 * and records which prefab it came from. ReleaseInstance deactivates and parks tracked instances
 * and destroys untracked ones.
 */
using System.Collections.Generic;
using UnityEngine;

public class UniversalPool : MonoSingleton<UniversalPool>
{
    protected Dictionary<GameObject, List<GameObject>> pools = new Dictionary<GameObject, List<GameObject>>();
    /// <summary>
    /// Maps each instance this pool created to its prefab; entries stay while the instance is
    /// parked, which is how release finds the right list.
    /// </summary>
    protected Dictionary<GameObject, GameObject> activePrefabbedObjects = new Dictionary<GameObject, GameObject>() { };

    public GameObject GetInstance(GameObject prefab)
    {
        GameObject obj = null;

        if (pools.ContainsKey(prefab))
        {
            if (pools[prefab].Count == 0)
            {
                obj = Instantiate(prefab);
                activePrefabbedObjects.Add(obj, prefab);
            }
            else
            {
                obj = pools[prefab][0];
                pools[prefab].RemoveAt(0);
            }
        }
        else
        {
            List<GameObject> objs = new List<GameObject>();
            pools.Add(prefab, objs);
            obj = Instantiate(prefab);
            activePrefabbedObjects.Add(obj, prefab);
        }

        // Parked instances were deactivated on release, so they are switched back on before being
        // returned.
        if (obj.activeInHierarchy == false)
            obj.SetActive(true);

        return obj;
    }

    public void ReleaseInstance(GameObject obj)
    {
        if (obj == null)
            return;

        if (!activePrefabbedObjects.ContainsKey(obj))
        {
            Destroy(obj);
        }
        else
        {
            pools[activePrefabbedObjects[obj]].Add(obj);
            obj.SetActive(false);
        }

    }
}
