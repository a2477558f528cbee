/*
 * Exposes GridLayoutGroup's protected child list and SetChildAlongAxis as public members, so
 * outside code can read the laid-out children and place one of them.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CzfGridLayoutGroup : GridLayoutGroup
{
    public List<RectTransform> children
    {
        get
        {
            return rectChildren;
        }
    }

    public void MySetChildAlongAxis(RectTransform rect, int axis, float pos, float size) {
        SetChildAlongAxis(rect, axis, pos, size);
    }
}
