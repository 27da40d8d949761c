using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps poolSize inactive copies of each prefab, keyed by the prefab's name; each copy is named
/// after its prefab and its number in the pool.
/// </summary>
public class PoolManager : MonoBehaviour
{
    public static PoolManager instance;

    [Header("Prefab")]
    public GameObject[] prefabs;
    public int poolSize = 10;

    private Dictionary<string, List<GameObject>> pools = new Dictionary<string, List<GameObject>>();

    private void Awake()
    {
        instance = this;

        foreach (GameObject prefab in prefabs)
        {
            List<GameObject> pool = new List<GameObject>();
            for (int i = 0; i < poolSize; i++)
            {
                GameObject go = Instantiate(prefab, Vector3.zero, Quaternion.identity, transform);
                go.name = prefab.name + i;
                go.SetActive(false);
                pool.Add(go);
            }
            pools.Add(prefab.name, pool);
        }
    }

    // Null when the key is unknown; when every copy is in use, the one handed out longest ago
    // starts again.
    public Transform ActivateObject(string key, Vector3 position)
    {
        if (!pools.ContainsKey(key))
        {
            return null;
        }

        List<GameObject> pool = pools[key];
        GameObject go = pool.Find(obj => !obj.activeSelf);
        if (go == null)
        {
            go = pool[0];
            go.SetActive(false);
        }
        // The list runs from the copy handed out longest ago to the latest.
        pool.Remove(go);
        pool.Add(go);

        go.transform.position = position;
        go.SetActive(true);
        return go.transform;
    }

    public void DeactivateObject(string key, string name)
    {
        GameObject go = pools[key].Find(obj => obj.name == name);
        if (go != null)
        {
            go.SetActive(false);
        }
    }

    public void DeactivateAllObjects(string key)
    {
        foreach (GameObject go in pools[key])
        {
            go.SetActive(false);
        }
    }
}
