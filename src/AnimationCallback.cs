using UnityEngine;
using System;

/// <summary>
/// Receives animation events and passes them on as C# events or side effects.
/// </summary>
public class AnimationCallback : MonoBehaviour
{
    [SerializeField]
    private GameObject[] disableObjects;

    [SerializeField]
    private SE[] seList;

    private int seIndex;

    public event Action OnTrigger;
    public event Action OnFinish;

    #region - public -

    public void Trigger()
    {
        if( OnTrigger != null ) {
            OnTrigger();
        }
    }

    public void Finish()
    {
        if( OnFinish != null ) {
            OnFinish();
        }
    }

    public void Disable()
    {
        gameObject.SetActive( false );
        disableObjects.ForEach( o => o.SetActive( false ) );
    }

    public void PlaySE()
    {
        // Each call plays the next SE in the list; after the last entry the index wraps back
        // to the first.
        SoundManager.Instance.PlaySE( seList[seIndex] );
        seIndex = ( seIndex + 1 ) % seList.Length;
    }
    #endregion
}
