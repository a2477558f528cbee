/*
 * Base combat effect whose MyStart raises OnMyStart; EffectManager hooks OnMyDestroy to return the
 * effect to its pool.
 */
using UnityEngine;

[ExecuteInEditMode]
public class FightEffect : CzfMonoBehaviour
{
    public CzfEvent OnMyStart;
    public CzfEvent<FightEffect> OnMyDestroy;

    void Awake()
    {
    }

    public virtual void MyStart()
    {
        if (OnMyStart != null)
        {
            OnMyStart();
        }
    }

    public virtual void Update()
    {
    }

    /// <summary>
    /// 停止时调用，重置特效的各种状态
    /// </summary>
    public virtual void MyStop()
    {
    }
}
