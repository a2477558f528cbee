/*
 * Clones the template chosen by index and parents it under this object. A missing array or an
 * index outside templates returns null instead of throwing.
 */
using UnityEngine;

/// <summary>
/// 用于同步同种对象的商店
/// </summary>
public class CzfVsyncAbleFactory : CzfSingleton<CzfVsyncAbleFactory>
{
    public CzfVsyncAble[] templates;

    public CzfVsyncAble Create(int templateIndex)
    {
        if (templates == null || templateIndex < 0 || templateIndex >= templates.Length)
        {
            return null;
        }
        CzfVsyncAble ret = GameObject.Instantiate(templates[templateIndex]);
        ret.transform.SetParent(transform, false);
        return ret;
    }
}
