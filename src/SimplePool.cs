using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Pre-creates copies of a template component as siblings of the template.
/// </summary>
public class SimplePool<T> where T : Component
{
    public T BaseObject { get; private set; }

    private List<T> objects = new List<T>();

    public SimplePool(T baseObject, int defaultInstanceNum)
    {
        BaseObject = baseObject;
        for (; defaultInstanceNum > 0; defaultInstanceNum--)
        {
            createInstance();
        }
    }

    /// <summary>
    /// Hands out an inactive copy, activated; a copy goes back to the pool by being deactivated.
    /// When every copy is in use the pool grows by one.
    /// </summary>
    public T GetInstance()
    {
        var instance = objects.Find(o => !o.gameObject.activeSelf) ?? createInstance();
        instance.gameObject.SetActive(true);
        return instance;
    }

    private T createInstance()
    {
        var instance = GameObject.Instantiate<T>(BaseObject);
        objects.Add(instance);
        // The name suffix is the running count, so instances are numbered from 1.
        instance.name = BaseObject.name + objects.Count;
        // false keeps local position, rotation and scale instead of preserving world placement.
        instance.transform.SetParent(BaseObject.transform.parent, false);
        return instance;
    }
}
