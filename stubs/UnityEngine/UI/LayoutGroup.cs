// Part of the stand-in for Unity's engine: RectOffset and UnityEngine.UI's layout components. No
// layout pass runs; a layout group lists its laid-out children and places one along an axis as
// Unity does.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    [Serializable]
    public class RectOffset
    {
        public int left;
        public int right;
        public int top;
        public int bottom;
    }
}

namespace UnityEngine.UI
{
    public abstract class LayoutGroup : UIBehaviour
    {
        // The active child rect transforms, in sibling order.
        protected List<RectTransform> rectChildren
        {
            get
            {
                List<RectTransform> list = new List<RectTransform>();
                foreach (Transform child in transform)
                {
                    RectTransform rt = child as RectTransform;
                    if (rt != null && rt.gameObject.activeInHierarchy)
                    {
                        list.Add(rt);
                    }
                }
                return list;
            }
        }

        // Anchors the child to the top left and sets its size and position along the axis, measured
        // from the left (axis 0) or down from the top (axis 1).
        protected void SetChildAlongAxis(RectTransform rect, int axis, float pos, float size)
        {
            if (rect == null)
            {
                return;
            }
            rect.anchorMin = Vector2.up;
            rect.anchorMax = Vector2.up;
            Vector2 sizeDelta = rect.sizeDelta;
            sizeDelta[axis] = size;
            rect.sizeDelta = sizeDelta;
            Vector2 anchored = rect.anchoredPosition;
            anchored[axis] = axis == 0 ? pos + size * rect.pivot[axis] : -pos - size * (1f - rect.pivot[axis]);
            rect.anchoredPosition = anchored;
        }
    }

    public class GridLayoutGroup : LayoutGroup
    {
    }

    public class ContentSizeFitter : UIBehaviour
    {
    }
}
