/*
 * Keeps a background sprite hidden until a tile item it overlaps is destroyed, and removes itself
 * once every overlapping item is gone. MyStart counts and subscribes to those items, and each
 * item's destroy event shows the sprite and lowers the count.
 */
using UnityEngine;


/// <summary>
/// 地图Shader的背景
/// </summary>
public class MapShaderBg : MonoBehaviour
{
    int itemCount = 0;
    SpriteRenderer sp;

    //外部调用
    public void MyStart(MapShaderItem[] items)
    {
        sp = GetComponent<SpriteRenderer>();

        itemCount = 0;
        foreach (MapShaderItem item in items)
        {
            BoxCollider2D col = item.GetComponent<BoxCollider2D>();

            if (VectorTool.Intersects2D(sp.bounds, col.bounds, 0.35f))
            {
                itemCount++;
                // Removing before adding stops a second MyStart call from subscribing twice; the
                // count is also reset above.
                item.OnMyDestory -= ItemDestory;
                item.OnMyDestory += ItemDestory;
            }
        }

        // With no overlapping items nothing could ever reveal or remove this background, so it is
        // destroyed at once.
        if (itemCount <= 0)
        {
            Debug.Log(name);
            Destroy(gameObject);
        }

        sp.enabled = false;
    }

    void ItemDestory(MapShaderItem item)
    {
        if (sp != null)
        {
            sp.enabled = true;
        }

        itemCount--;
        if (itemCount <= 0)
        {
            Destroy(gameObject);
        }
    }
}
