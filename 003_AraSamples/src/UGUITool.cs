/*
 * Makes a text pulse: a copy of the label is placed beside it under the same parent, grows to
 * twice its scale and blends its colour from the SetA(0.5f) value to the SetA(0) value over one
 * second, then is destroyed.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public static class UGUITool
{
    public static void Beat(this Text label, MonoBehaviour fromStart = null)
    {
        Text clone = GameObject.Instantiate<Text>(label, label.transform.parent);
        if (fromStart == null)
        {
            fromStart = label;
        }
        // The coroutine runs on fromStart, so disabling or destroying that behaviour ends the
        // effect before the clone is destroyed.
        fromStart.StartCoroutine(BiggerAndAlpha(clone));
    }

    private static IEnumerator BiggerAndAlpha(Text label)
    {
        float time = 0;
        float totalTime = 1.0f;
        Vector3 scale1 = label.transform.localScale;
        Vector3 scale2 = scale1 * 2;
        Color color1 = label.color.SetA(0.5f);
        Color color2 = label.color.SetA(0);
        while (time <= totalTime)
        {
            yield return new WaitForEndOfFrame();
            time += Time.deltaTime;
            float t = time / totalTime;
            label.transform.localScale = Vector3.Lerp(scale1, scale2, t);
            label.color = Color.Lerp(color1, color2, t);
        }
        GameObject.Destroy(label.gameObject);
    }
}
