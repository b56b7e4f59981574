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
