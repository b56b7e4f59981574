/*
 * Reference-counted connecting indicator: each Activate shows it and adds one, and each Deactivate
 * subtracts one but never below zero, hiding it only at zero. ForceDeactivate clears the count,
 * and calls before Start are ignored and not counted.
 */
using Donuts.Common;
using UnityEngine;

public class ConnectingManager : SingletonMonoBehaviour<ConnectingManager>
{
    [SerializeField] private GameObject connectSsa;

    public bool IsReady { get; private set; }
    int activateCount;

    void Start()
    {
        connectSsa.transform.SetLocalPositionX(ScreenManager.GetSsPositionX());
        IsReady = true;
    }

    public void Activate()
    {
        if (!IsReady) return;
        connectSsa.SetActive(true);
        activateCount += 1;
    }

    public void Deactivate()
    {
        if (!IsReady) return;
        if (activateCount > 0) activateCount -= 1;
        connectSsa.SetActive(activateCount > 0);
    }

    public void ForceDeactivate()
    {
        if (!IsReady) return;
        activateCount = 0;
        connectSsa.SetActive(false);
    }
}
