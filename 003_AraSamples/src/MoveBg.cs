/*
 * Moves this layer horizontally in proportion to a target layer, so both reach their edges
 * together.
 */
using UnityEngine;
using UnityEngine.UI;

//背景按统一的比例移动
public class MoveBg : MonoBehaviour {

    public RectTransform target;//目标对象

    RectTransform selfRect;//自身

    Vector2 screenSize;

    // Use this for initialization
    void Start () {

        selfRect = GetComponent<RectTransform>();

        screenSize = ZUITool.instance.ACanvas.GetComponent<CanvasScaler>().referenceResolution;
    }

    // Update is called once per frame
    void Update () {
        // cX and dX are how far each layer extends past the reference width. With cX 200 and dX
        // 800, a target at x=-400 puts this layer at -100.
        float cX = selfRect.sizeDelta.x - screenSize.x;
        float dX = target.sizeDelta.x - screenSize.x;

        // Both layers must overflow the width, which also rules out dividing by zero.
        if (cX > 0 && dX > 0) {
            //按比例移动
            selfRect.anchoredPosition = VectorTool.SetX(selfRect.anchoredPosition, target.anchoredPosition.x * cX / dX);
        }
    }  
}
