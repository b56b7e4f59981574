/*
 * Base for friend tab contents. It shows or hides a content object, carries a sub-parameter, and
 * offers an overridable Connect.
 */
using Donuts.Network;
using System;
using UnityEngine;

public class FriendContentManager : MonoBehaviour
{
    [SerializeField]
    GameObject content;

    public ISceneLoadParameter SubParam { get; protected set; }

    /// <summary>
    /// The default does nothing, and neither callback is invoked.
    /// </summary>
    public virtual void Connect( System.Action onSuccess, System.Action onError = null )
    {
    }

    public virtual void SetActive( bool isActive )
    {
        content.SetActive(isActive);
    }
}
