/*
 * On destruction, blacks out this item's cell in the mask, then raises OnMyDestory so overlapping
 * backgrounds react.
 */
using UnityEngine;

public class MapShaderItem : MonoBehaviour {

    //物体被销毁的事件
    public event CzfEvent<MapShaderItem> OnMyDestory;

    //物体所在的位置
    public int posX, posY;//0-25

    //贴图控制
    public MapShaderControl control;

    private void OnDestroy() {
        if (control != null) {
            control.SetColor(posX, posY);
        }

        if (OnMyDestory!=null) {
            OnMyDestory(this);
        }
    }
}
