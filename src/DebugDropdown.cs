#if DEBUG
using UnityEngine;
using UnityEngine.UI;

public class DebugDropdown : Dropdown
{
    protected override GameObject CreateDropdownList(GameObject template)
    {
        GameObject obj = base.CreateDropdownList(template);
        obj.GetComponent<Canvas>().sortingOrder = 32767;
        obj.layer = LayerMask.NameToLayer("Over3D");
        return obj;
    }
}
#endif
