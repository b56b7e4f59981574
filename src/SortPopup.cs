/*
 * Declares a popup type that adds no members to BasePopUp.
 */
using UnityEngine;

public class SortPopup : BasePopUp<SortPopup> {
}
