/*
 * Stretches a set of transforms along X by a distance factor. Awake records each one's authored X
 * scale. Init restores those values, and SetDistance multiplies the recorded value by the
 * distance. Because each call starts from the recorded value, repeated calls never compound.
 */
using UnityEngine;
public class EffectLink_LDGJ_fx : MonoBehaviour
{
    public Transform[] scaleControlTrans;
    private float[] defaultScales;

    void Awake()
    {
        defaultScales = new float[scaleControlTrans.Length];
        for (int i = 0; i < scaleControlTrans.Length; i++)
        {
            defaultScales[i] = scaleControlTrans[i].localScale.x;
        }
    }

    /// <summary>
    /// 手动播放特效需要先调用初始化
    /// </summary>
    public void Init()
    {
        for (int i = 0; i < scaleControlTrans.Length; i++)
        {
            scaleControlTrans[i].localScale = VectorTool.SetX(scaleControlTrans[i].localScale, defaultScales[i]);
        }
    }

    /// <summary>
    /// 实时的改变光圈的大小
    /// </summary>
    /// <param name="dis">两个角色之间的距离</param>
    public void SetDistance(float dis)
    {
        for (int i = 0; i < scaleControlTrans.Length; i++)
        {
            // Example: a recorded X of 0.5 with dis 4 gives X 2, while Y and Z keep their current
            // values.
            scaleControlTrans[i].localScale = VectorTool.SetX(scaleControlTrans[i].localScale, defaultScales[i] * dis);
        }
    }
}
