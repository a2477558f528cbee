/*
 * The screen's shape for picking widget prefabs: radioReal is 1 on a screen wider than 2:1, where
 * ZUITool loads the "_X" copies made for extra-wide phones, and 0 otherwise.
 */
using UnityEngine;

public static class ZWidgetBaseTool
{
    public static int radioReal
    {
        get
        {
            return Screen.width * 100 / Screen.height > 200 ? 1 : 0;
        }
    }
}
