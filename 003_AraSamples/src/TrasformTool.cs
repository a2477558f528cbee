/*
 * Extension methods for Transform and RectTransform: hierarchy path text, clearing children, tags
 * and layers over a subtree, converting points between spaces, moving along a path, and sizing UI
 * rects. SetSize turns a wanted size into sizeDelta for the current anchors, and SetLayoutStyle
 * and AotuSize both build on it so sizes stay in real units after anchor changes. AotuSize
 * recurses depth first so children are fitted before their parent measures them, while GetAutoSize
 * measures the same box without resizing the rect itself.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// Trasform的扩展方法
/// </summary>
public static class TrasformTool
{
    public static string GetPath(this Transform trans)
    {
        // Names are prepended while walking up to the root, so a child of Root reads Root->Child->
        // followed by the starting object's instance ID.
        StringBuilder sb = new StringBuilder(trans.GetInstanceID().ToString());
        while (trans != null)
        {
            sb.Insert(0, trans.name + "->");
            trans = trans.parent;
        }
        return sb.ToString();
    }

    /// <summary>
    /// 世界坐标转画布坐标 canvas为根画布
    /// </summary>
    public static Vector3 WorldPostionToCanvas(this Vector3 pos, Canvas canvas)
    {
        var cam = canvas.worldCamera;
        RectTransform _rect = canvas.GetComponent<RectTransform>();
        pos = FightController.current.fightCamera.WorldToScreenPoint(pos);
        Vector3 movePos;
        // The screen point comes from FightController.current.fightCamera while the canvas plane
        // is hit with canvas.worldCamera; on failure the error is logged and whatever the out
        // value holds is still returned.
        if (!RectTransformUtility.ScreenPointToWorldPointInRectangle(_rect, pos, cam, out movePos))
        {
            Debug.LogError("WorldPostionToCanvas Error!");
        }
        return movePos;
    }

    /// <summary>
    /// 清楚自身子Transform
    /// </summary>
    public static void ClearChildren(this Transform trans)
    {
        // Walks backwards because DestroyImmediate removes the child at once, which would shift
        // later indices under a forward loop.
        for (int i = trans.childCount - 1; i >= 0; i--)
        {
            // Destroy only takes effect at the end of the frame, so the child is deactivated first
            // to take it out of view and out of layout straight away.
            trans.GetChild(i).gameObject.SetActive(false);
            // Destroy cannot be used outside play mode, so edit-time calls destroy at once.
            if (!Application.isPlaying)
            {
                GameObject.DestroyImmediate(trans.GetChild(i).gameObject);
            }
            else
            {
                GameObject.Destroy(trans.GetChild(i).gameObject);

            }
        }
    }

    /// <summary>
    /// 设置Tag
    /// </summary>
    public static void SetTag(this Transform trans, string tag, bool withChildren = false)
    {
        if (withChildren)
        {
            // Recurses depth first, so every descendant is tagged before this transform; the tag
            // must exist in the project's tag list.
            for (int i = 0; i < trans.childCount; i++)
            {
                SetTag(trans.GetChild(i), tag, true);
            }
        }
        trans.tag = tag;
    }

    /// <summary>
    /// 设置rectSizeDelta大小
    /// </summary>
    public static void SetSize(this RectTransform rect, float width, float height)
    {
        //获取父节点的RectTransform
        RectTransform prect = rect.parent.GetComponent<RectTransform>();
        //获取父节点的矩形
        Vector2 prectSize = prect.rect.size;
        //获取节点自身的锚点
        Vector2 rectAnchorOffset = rect.anchorMax - rect.anchorMin;
        //根据父节点的宽度和高度，反求出自身的宽度和高度
        float onwidth = width - prectSize.x * rectAnchorOffset.x;
        float onheight = height - prectSize.y * rectAnchorOffset.y;
        // sizeDelta is the size minus the part the anchors already stretch over; e.g. a parent 200
        // wide with anchors 0 to 1 and width 150 gives sizeDelta.x of −50, while point anchors
        // pass the width through unchanged. The parent must carry a RectTransform.
        rect.sizeDelta = new Vector2(onwidth, onheight);
    }

    /// <summary>
    /// 设置size
    /// </summary>
    public static void SetSize(this RectTransform rect, Vector2 size)
    {
        rect.SetSize(size.x, size.y);
    }

    /// <summary>
    /// 获取布局配置
    /// </summary>
    public static CzfLayoutStyle GetLayoutStyle(this RectTransform rect)
    {
        return new CzfLayoutStyle()
        {
            anchorMax = rect.anchorMax,
            anchorMin = rect.anchorMin,
            pivot = rect.pivot
        };
    }

    /// <summary>
    /// 设置布局配置
    /// </summary>
    public static void SetLayoutStyle(this RectTransform rect, CzfLayoutStyle layout, bool staySize = true, bool stayPos = true)
    {
        // Old size, position and pivot are read before the anchors change, because the setters
        // below move the rect and these values are needed to restore it.
        Vector2 sizeOld = rect.rect.size;
        Vector2 anchoredPositionOld = rect.anchoredPosition;
        Vector2 pivotOld = rect.pivot;
        Vector2 anchorMinOld = rect.anchorMin;
        Vector2 anchorMaxOld = rect.anchorMax;
        //先设置布局
        rect.anchorMax = layout.anchorMax;
        rect.anchorMin = layout.anchorMin;
        rect.pivot = layout.pivot;
        if (staySize)
        {
            //保持大小不变
            rect.SetSize(sizeOld);
        }
        if (stayPos)
        {
            //在保持位置不变
            Vector2 pivotOffest = layout.pivot - pivotOld;
            // anchoredPosition is measured from the anchor reference point, so its move inside the
            // parent is added as well.
            Vector2 parentSize = rect.parent is RectTransform prect ? prect.rect.size : Vector2.zero;
            Vector2 refOld = anchorMinOld + Vector2.Scale(anchorMaxOld - anchorMinOld, pivotOld);
            Vector2 refNew = layout.anchorMin + Vector2.Scale(layout.anchorMax - layout.anchorMin, layout.pivot);
            Vector2 anchorShift = Vector2.Scale(refOld - refNew, parentSize);
            // Shifting by the pivot change times the old size keeps the rect where the old pivot
            // put it; e.g. pivot x 0.5 to 0, width 100 and anchoredPosition.x 20 gives −30, the
            // old left edge.
            float offestX = pivotOffest.x * sizeOld.x + anchoredPositionOld.x + anchorShift.x;
            float offestY = pivotOffest.y * sizeOld.y + anchoredPositionOld.y + anchorShift.y;
            rect.anchoredPosition = new Vector2(offestX, offestY);
        }
    }

    /// <summary>
    /// 父节点缩放1倍，相当于自身缩放为1【VX】
    /// </summary>
    public static void SetOneScale(this Transform transform)
    {
        if (transform.parent == null)
        {
            transform.localScale = Vector3.one;
        }
        else
        {
            Vector3 scale = transform.parent.lossyScale;
            // Dividing by the parent's world scale makes this object's world scale about one;
            // lossyScale is approximate under rotation, and a zero parent axis gives infinity.
            transform.localScale = new Vector3(1 / scale.x, 1 / scale.y, 1 / scale.z);
        }
    }

    /// <summary>
    /// 设置自身及子集的layer
    /// </summary>
    public static void SetLayer(this Transform transform, string layerName)
    {
        SetLayer(transform, LayerMask.NameToLayer(layerName));
    }

    /// <summary>
    /// 设置自身及子集的layer
    /// </summary>
    public static void SetLayer(this Transform transform, int layer)
    {
        // Includes this transform itself and all descendants, inactive ones as well.
        Transform[] transforms = transform.GetComponentsInChildren<Transform>(true);
        foreach (Transform trans in transforms)
        {
            trans.gameObject.layer = layer;
        }
    }

    /// <summary>
    /// 转换成父坐标系下某面的本地坐标
    /// </summary>
    /// <param name="transform">自身</param>
    /// <param name="parent">父transfrom</param>
    public static Vector3 GetLoaclPosition(this Transform transform, Transform parent)
    {
        return parent.InverseTransformPoint(transform.position);
    }

    /// <summary>
    /// 将自身坐标设置为父坐标的某点
    /// </summary>
    /// <param name="transform">自身</param>
    /// <param name="parent">父Transform</param>
    /// <param name="position">某点坐标</param>
    public static void SetLoaclPosition(this Transform transform, Transform parent, Vector3 position)
    {
        transform.position = parent.TransformPoint(position);
    }


    /// <summary>
    /// 按照轨迹移动物体
    /// </summary>
    /// <param name="cycle">是否在改轨迹循环</param>
    public static IEnumerator MoveWithPath(this Transform transform, Vector3[] poses, float speed, bool cycle = true)
    {
        // Runs forever, so the caller has to stop the coroutine; it expects at least two points
        // and a positive speed.
        int index = 0;
        while (true)
        {
            Vector3 pos1 = poses[index];
            index++;
            if (index >= poses.Length)
            {
                if (cycle)
                {
                    index = 0;
                }
                else
                {
                    // Without cycle the last point is followed by a jump to the first, so [A, B,
                    // C] plays A→B, B→C, then snaps to A and repeats; with cycle it adds C→A
                    // instead.
                    pos1 = poses[0];
                    index = 1;
                }
            }
            Vector3 pos2 = poses[index];
            // Segment time is distance over speed, so movement speed is the same on segments of
            // any length.
            float totalTime = (pos2 - pos1).magnitude / speed;
            float time = 0;
            while (time < totalTime)
            {
                transform.position = Vector3.Lerp(pos1, pos2, time / totalTime);
                yield return new WaitForEndOfFrame();
                // Time advances after each frame, so the last frame of a segment stops short of
                // pos2 and the next segment starts exactly there.
                time += Time.deltaTime;
            }
        }
    }

    /// <summary>
    /// 获取自适应大小
    /// </summary>
    public static Vector2 GetAutoSize(this RectTransform rectTrans, bool children = false, float paddingLeft = 0, float paddingRight = 0, float paddingTop = 0, float paddingBottom = 0)
    {
        // The starting bounds are this rect's own, so with no active children the result is its
        // own size; padding is taken off here and added back below.
        bool flag = true;
        float left = rectTrans.rect.min.x + paddingLeft;
        float bottom = rectTrans.rect.min.y + paddingBottom;
        float right = rectTrans.rect.max.x - paddingRight;
        float top = rectTrans.rect.max.y - paddingTop;
        // Every child must be a RectTransform, or the foreach cast throws.
        foreach (RectTransform trans in rectTrans.transform)
        {
            if (!trans.gameObject.activeSelf)
            {
                continue;
            }
            if (children)
            {
                // With children set, each active child is resized by AotuSize before it is
                // measured, so this call changes the descendants.
                AotuSize(trans, children, paddingLeft, paddingRight, paddingTop, paddingBottom);
            }
            // localPosition is the child's pivot in this rect's space and rect.min and rect.max
            // are relative to that pivot, so these are the child's corners here.
            Vector2 min = (Vector2)trans.localPosition + trans.rect.min;
            Vector2 max = (Vector2)trans.localPosition + trans.rect.max;
            if (flag)
            {
                flag = false;
                left = min.x;
                bottom = min.y;
                right = max.x;
                top = max.y;
            }
            else
            {
                if (min.x < left)
                {
                    left = min.x;
                }
                if (min.y < bottom)
                {
                    bottom = min.y;
                }
                if (max.x > right)
                {
                    right = max.x;
                }
                if (max.y > top)
                {
                    top = max.y;
                }
            }
        }
        left -= paddingLeft;
        bottom -= paddingBottom;
        right += paddingRight;
        top += paddingTop;
        return new Vector2(right - left, top - bottom);
    }
    /// <summary>
    /// 节点(RectTransform) 子节点大小改为按子节点的大小来决定
    /// paddingLeft左边预留多少
    /// paddingRight右边预留多少
    /// paddingTop上面预留多少
    /// paddingBottom下面预留多少
    /// </summary>
    public static void AotuSize(this RectTransform rectTrans, bool children = false, float paddingLeft = 0, float paddingRight = 0, float paddingTop = 0, float paddingBottom = 0)
    {
        bool flag = true;
        float left = rectTrans.rect.min.x + paddingLeft;
        float bottom = rectTrans.rect.min.y + paddingBottom;
        float right = rectTrans.rect.max.x - paddingRight;
        float top = rectTrans.rect.max.y - paddingTop;
        List<Vector3> posistions = new List<Vector3>();
        foreach (RectTransform trans in rectTrans.transform)
        {
            if (!trans.gameObject.activeSelf)
            {
                continue;
            }
            if (children)
            {
                AotuSize(trans, children, paddingLeft, paddingRight, paddingTop, paddingBottom);
            }
            // Positions are stored in the same order the second loop visits active children, so
            // index i lines up with them.
            posistions.Add(trans.localPosition);
            Vector2 min = (Vector2)trans.localPosition + trans.rect.min;
            Vector2 max = (Vector2)trans.localPosition + trans.rect.max;
            if (flag)
            {
                flag = false;
                left = min.x;
                bottom = min.y;
                right = max.x;
                top = max.y;
            }
            else
            {
                if (min.x < left)
                {
                    left = min.x;
                }
                if (min.y < bottom)
                {
                    bottom = min.y;
                }
                if (max.x > right)
                {
                    right = max.x;
                }
                if (max.y > top)
                {
                    top = max.y;
                }
            }
        }
        left -= paddingLeft;
        bottom -= paddingBottom;
        right += paddingRight;
        top += paddingTop;
        // The offset is the box point at this rect's pivot; e.g. pivot x 0.5 with children from
        // −100 to 300 gives 100, so after the move they span −200 to 200 around the pivot with
        // width 400.
        Vector3 offest = new Vector3(left + (right - left) * rectTrans.pivot.x, bottom + (top - bottom) * rectTrans.pivot.y, 0);
        rectTrans.SetSize(right - left, top - bottom);
        int i = 0;
        foreach (RectTransform trans in rectTrans.transform)
        {
            if (!trans.gameObject.activeSelf)
            {
                continue;
            }
            trans.localPosition = posistions[i] - offest;
            i++;
        }
    }

    /// <summary>
    /// 刷新
    /// </summary>
    public static void Flush(this Transform trans)
    {
        // Toggling active off and on reruns OnDisable and OnEnable on this object and its active
        // children.
        trans.gameObject.SetActive(false);
        trans.gameObject.SetActive(true);
    }
}
