using UnityEngine;
using UnityEngine.UI;
using Donuts;

/// <summary>
/// キャリブレーションの色々
/// </summary>
public class CalibrationInfoPopup : FlatPopup<CalibrationInfoPopup>
{
}
