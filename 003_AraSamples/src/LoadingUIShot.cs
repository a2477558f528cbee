/*
 * Loading-screen effect that repeatedly fires a volley of arrows, one from each start point, while
 * the component is enabled. Update starts a round coroutine every shotInterval seconds. Each round
 * grows the arrows in while drawing them to a randomly offset point around armRectTrans, then
 * turns them sharply and lets gravity curve their flight until every arrow leaves the outOffset
 * box around this object. Arrows come from and return to a pool, the arrows list tracks those in
 * flight, and OnDisable recovers them and stops running rounds.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 显示的时候发射箭
/// </summary>
public class LoadingUIShot : MonoBehaviour
{
    /// <summary>
    /// 所有出生点
    /// </summary>
    public RectTransform[] startRectTrans;
    /// <summary>
    /// 箭出生的目标
    /// </summary>
    public RectTransform armRectTrans;
    /// <summary>
    /// 随机目标的偏移量
    /// </summary>
    public Vector2 armOffset;
    /// <summary>
    /// 飞行从开始到目标的时间
    /// </summary>
    public float flyTime;
    /// <summary>
    /// 发射箭的时间间隔
    /// </summary>
    public float shotInterval;
    /// <summary>
    /// 箭的模版
    /// </summary>
    public RectTransform arrowTemp;
    /// <summary>
    /// 箭最远离中心远点的距离
    /// </summary>
    public Vector2 outOffset;
    /// <summary>
    /// 箭飞行时的重力加速度
    /// </summary>
    public float g;

    /// <summary>
    /// 用于缓箭的回收池
    /// </summary>
    Queue<RectTransform> pools;
    /// <summary>
    /// 存放所有正在飞行的箭
    /// </summary>
    List<RectTransform> arrows;
    /// <summary>
    /// 存放所有的协程
    /// </summary>
    List<Coroutine> coroutines;
    /// <summary>
    /// 上一次发射箭的时间
    /// </summary>
    float lastShotTime;

    private void Awake()
    {
        pools = new Queue<RectTransform>();
        arrows = new List<RectTransform>();
        coroutines = new List<Coroutine>();
    }

    private void Update()
    {
        // lastShotTime starts at 0, so the first volley fires once accumulated frame time exceeds
        // shotInterval. For example, with an interval of 2, it fires about two seconds after
        // enabling.
        if (lastShotTime > shotInterval)
        {
            Coroutine coroutine = StartCoroutine(IShotRounds());
            coroutines.Add(coroutine);
            lastShotTime = 0;
        }
        lastShotTime += Time.deltaTime;
    }

    /// <summary>
    /// 按时间间隔发射箭
    /// </summary>
    /// <returns></returns>
    IEnumerator IShotRounds()
    {
        // Waiting one frame lets Update add this round's handle to coroutines first, so the last
        // entry is taken as this round's own handle for removal at the end.
        yield return null;
        //获取自己的协程
        Coroutine thisCoroutine = coroutines.FindLast(temp => true);
        Vector3 shotArmPos = armRectTrans.transform.position + new Vector3(Random.Range(-armOffset.x, armOffset.x), Random.Range(-armOffset.y, armOffset.y), 0);
        RectTransform[] allArrows = new RectTransform[startRectTrans.Length];
        Vector3[] startPoses = new Vector3[startRectTrans.Length];
        float[] speeds = new float[startRectTrans.Length];
        Vector3[] startDices = new Vector3[startRectTrans.Length];
        Vector3[] endDices = new Vector3[startRectTrans.Length];

        for (int i = 0; i < startRectTrans.Length; i++)
        {
            //获取一个箭
            allArrows[i] = GetArrow(startRectTrans[i].transform.position, shotArmPos);
            startPoses[i] = allArrows[i].transform.position;
            startDices[i] = shotArmPos - startPoses[i];
            // Speed is chosen so the second phase moves as fast as the first. For example, a
            // 500-unit gap with flyTime 0.5 gives 1000 units per second.
            speeds[i] = startDices[i].magnitude / flyTime;
            startDices[i] = startDices[i].normalized;
            // The integer Random.Range overloads give a sign of plus or minus one and a turn of 90
            // to 134 degrees, so each arrow veers sideways or backwards from its inbound
            // direction.
            float agl = (Random.Range(0, 2) == 0 ? 1 : -1) * Random.Range(90, 135);
            endDices[i] = (Quaternion.Euler(0, 0, agl) * startDices[i]).normalized;
        }
        //让箭飞到手上  且缩放自己
        float nowFlyTime = 0;
        // Phase one: positions are interpolated linearly to the target over flyTime, while scale
        // grows from the zero set in GetArrow.
        while (nowFlyTime < flyTime)
        {
            float bili = nowFlyTime / flyTime;
            bili = Mathf.Clamp(bili, 0, 1);
            for (int i = 0; i < allArrows.Length; i++)
            {
                RectTransform arrow = allArrows[i];
                Vector3 startPos = startPoses[i];
                UpdateArrowLocalScale(arrow, nowFlyTime);
                //计算箭的坐标
                Vector3 inPos = Vector3.Lerp(startPos, shotArmPos, bili);
                arrow.transform.position = inPos;
            }
            yield return null;
            nowFlyTime += Time.deltaTime;
        }
        //从手中开始飞出
        nowFlyTime = 0;
        bool canNext = true;
        bool[] changeArrows = new bool[allArrows.Length];
        while (canNext)
        {
            int outCount = 0;
            for (int i = 0; i < allArrows.Length; i++)
            {
                RectTransform arrow = allArrows[i];
                float speed = speeds[i];
                Vector3 startDic = startDices[i];
                Vector3 endDic = endDices[i];
                UpdateArrowRotation(arrow, nowFlyTime, startDic, endDic, speed, ref changeArrows[i]);
                // Phase two moves each arrow along its facing at constant speed; only the
                // direction changes.
                arrow.transform.position += arrow.right * speed * Time.deltaTime;
                // An arrow counts as out when it leaves the rectangle of half-size outOffset
                // centred on this object; the round ends only when all arrows are out in the same
                // frame.
                if (arrow.transform.position.x<=transform.position.x+outOffset.x
                    &&arrow.transform.position.x>=transform.position.x-outOffset.x
                    && arrow.transform.position.y <= transform.position.y + outOffset.y
                    && arrow.transform.position.y >= transform.position.y - outOffset.y)
                {

                }
                else
                {
                    outCount++;
                }
            }
            if (outCount >= allArrows.Length)
            {
                break;
            }
            nowFlyTime += Time.deltaTime;
            yield return null;
        }
        for (int i = 0; i < allArrows.Length; i++)
        {
            // Pooling and handle removal happen only when a round finishes; OnDisable covers
            // rounds stopped early.
            SetArrow(allArrows[i]);
        }
        coroutines.Remove(thisCoroutine);
    }
    /// <summary>
    /// 让箭放大
    /// </summary>
    /// <param name="arrow"></param>
    /// <param name="nowTime"></param>
    void UpdateArrowLocalScale(RectTransform arrow, float nowTime)
    {
        // Scale ramps linearly over the first 0.1 s; for example, 0.05 s gives half size.
        if (nowTime > 0.1f)
        {
            arrow.localScale = Vector3.one;
        }
        else
        {
            float bili = nowTime / 0.1f;
            bili = Mathf.Clamp(bili, 0f, 1f);
            arrow.localScale = Vector3.one * bili;
        }
    }
    /// <summary>
    /// 更新箭的方向  先原地发生偏移   然后绕着一个圆心做圆周运动
    /// </summary>
    /// <param name="arrow"></param>
    /// <param name="nowTime"></param>
    /// <param name="startDic"></param>
    /// <param name="endDic"></param>
    /// <param name="speed"></param>
    void UpdateArrowRotation(RectTransform arrow,float nowTime,Vector3 startDic,Vector3 endDic,float speed,ref bool changedArrow)
    {
        // For the first 0.02 s the facing swings from startDic toward endDic. The flag turns true
        // on the first frame where bili reaches 1, and after that the gravity branch runs.
        if (nowTime < 0.02f || !changedArrow)
        {
            float bili = nowTime / 0.02f;
            if (bili >= 1f)
            {
                changedArrow = true;
            }
            bili = Mathf.Clamp(bili,0f, 1f);
            Vector3 dices = Vector3.LerpUnclamped(startDic, endDic, bili).normalized;
            arrow.right = dices;
        }
        else
        {
            // Adding g times deltaTime downward and renormalising bends the facing into a falling
            // arc without changing the speed used for movement.
            Vector3 changeV =arrow.right*speed;
            changeV += Vector3.down * g * Time.deltaTime;
            arrow.right = changeV.normalized;
        }
    }


    /// <summary>
    /// 从回收池中获取一个箭   没有的话  就实例化一个
    /// </summary>
    /// <returns></returns>
    RectTransform GetArrow(Vector3 startPos, Vector3 armPos)
    {
        RectTransform rect = null;
        if (pools.Count > 0)
        {
            rect = pools.Dequeue();
        }
        else
        {
            GameObject go = Instantiate(arrowTemp.gameObject);
            rect = go.GetComponent<RectTransform>();
            // New arrows are parented under this object's transform.
            rect.SetParent(transform);
            go.transform.localPosition = Vector3.zero;
        }
        rect.gameObject.SetActive(true);
        rect.transform.position = startPos;
        rect.transform.right = (armPos - startPos).normalized;
        // Zero scale hides the arrow until UpdateArrowLocalScale grows it.
        rect.transform.localScale = Vector3.zero;
        if (!arrows.Contains(rect))
        {
            arrows.Add(rect);
        }
        return rect;
    }
    /// <summary>
    /// 将一个箭放到回收池
    /// </summary>
    /// <param name="arrow"></param>
    void SetArrow(RectTransform arrow)
    {
        arrows.Remove(arrow);
        arrow.gameObject.SetActive(false);
        // The Contains check keeps an arrow from being queued twice.
        if (pools.Contains(arrow))
        {
            return;
        }
        pools.Enqueue(arrow);
    }

    private void OnDisable()
    {
        // Arrows of interrupted rounds never reach SetArrow, so they are reset and pooled here.
        foreach (var item in arrows)
        {
            if (pools.Contains(item))
            {
                continue;
            }
            item.localScale = new Vector3(0, 0, 0);
            item.gameObject.SetActive(false);
            pools.Enqueue(item);
        }
        arrows.Clear();
        foreach (var item in coroutines)
        {
            // Any exception from StopCoroutine is swallowed so the remaining handles are still
            // stopped.
            try
            {
                StopCoroutine(item);
            }
            catch
            {
            }
        }
        coroutines.Clear();
    }
}
