/*
 * Popup type for the present receipt result; all behaviour comes from FlatPopup, and
 * PresentReceiveResult finds it as its parent to hide it.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Donuts.Common;
using Belrerel.ClassExtensions;

using NetworkModel;

public class PresentReceiveResultPopup : FlatPopup<PresentReceiveResultPopup>
{
}
