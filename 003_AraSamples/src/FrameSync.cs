/*
 * Runs lockstep frame sync. Frames from the server are queued by ReciveSyncFrame and played one
 * per three fixed ticks in MyFixedUpdate, which also rescales fixed time from the backlog. Update,
 * on real time, raises the send events every fixedDeltaTime * frameRate seconds (0.12 s) with
 * input gathered through SetSyncFrameData. MyStart and MyStop reset the queue and start or stop
 * the tick coroutine, the physics and the fixed-update manager together.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class FrameSync : CzfSingleton<FrameSync>
{
    /// <summary>
    /// Key of the frame id in a received frame table.
    /// </summary>
    public const byte FRAMEID = 0;

    /// <summary>
    /// Keys of an attack in the frame data: FightController.ExecMsg reads them back as K_Attack and its kin
    /// </summary>
    public static class SyncFrameDateType
    {
        public const byte roleAttack = FightController.K_Attack;
        public const byte roleAttackTargetX = FightController.K_AttackTargetX;
        public const byte roleAttackTargetY = FightController.K_AttackTargetY;
        public const byte roleAttackArrowPosX = FightController.K_AttackArrowX;
        public const byte roleAttackArrowPosY = FightController.K_AttackArrowY;
        public const byte roleAttackRolePosX = FightController.K_AttackRoleX;
        public const byte roleAttackRolePosY = FightController.K_AttackRoleY;
        public const byte roleCharge = FightController.K_AttackCharge;
        public const byte roleAttackFromSkillId = FightController.K_Attack_From_SkillID;
    }

    public event CzfEvent<Hashtable> OnSyncFrameUpdate;

    /// <summary>
    /// 收集并发送行为数据
    /// </summary>
    public event CzfEvent OnPreSendSyncFrame;

    /// <summary>
    /// 发送sendingData数据到服务器
    /// </summary>
    public event CzfEvent<Hashtable> OnSendSyncFrame;

    public event CzfEvent<FrameSync> OnFrameSyncDestory;

    public bool debug = true;

    /// <summary>
    /// 出现卡顿现象的时候调小这个值
    /// </summary>
    [NonSerialized]
    public float newGuiderTimeScale = 1;


    /// <summary>
    /// Frames received but not yet played.
    /// </summary>
    public Queue<Hashtable> syncFrames = new Queue<Hashtable>();

   

    /// <summary>
    /// 客户端与服务器同步的值是： 1/25/3, frameRate = 3代表等待帧中有3帧就立即处理
    /// 0.04,帧同步时间,与1/frameRate 相联系
    /// </summary>
    public static int frameRate = 3;
    /// <summary>
    /// Pushed to CzfFixedUpdateManager.deltaTime in Start.
    /// </summary>
    public static float fixedDeltaTime = 0.04f;

    /// <summary>
    /// 接收为位置的轮数
    /// </summary>
    int cacheCount = 1;
    /// <summary>
    /// Position in the three-tick cycle.
    /// </summary>
    int frameCount = 1;

    /// <summary>
    /// Real time of the last accumulation in Update.
    /// </summary>
    DateTime last = new DateTime(0);

    /// <summary>
    /// Maps a boxed int index to a table of key to value. It is reused for every send and cleared
    /// after each one.
    /// </summary>
    Hashtable syncFrameData = new Hashtable();

    void Start()
    {
        CzfFixedUpdateManager.deltaTime = fixedDeltaTime;
    }

    /// <summary>
    /// 未真实处理的命令数量
    /// </summary>
    public int syncFramesCount = 0;
    IEnumerator MyFixedUpdate()
    {
        while (true)
        {
            // With frameCount starting at 1, the ticks go 2 (idle), 3 then 0 (SetTimeScale), 1
            // (dequeue and dispatch), and repeat. One frame is played per 0.12 s, matching the
            // send interval.
            yield return CzfFixedUpdateManager.wait;
            if (blnStart)
            {
                syncFramesCount = syncFrames.Count;
                frameCount++;
                if (frameCount == frameRate)
                {
                    frameCount = 0;
                    SetTimeScale();
                }
                else if (frameCount == 1)
                {
                    // Relies on a frame being queued. SetTimeScale, run on the tick before, sets
                    // timeScale to 0 when the queue is empty.
                    var syncFrame = syncFrames.Dequeue();
                    if (OnSyncFrameUpdate != null)
                    {
                        try
                        {
                            OnSyncFrameUpdate(syncFrame);
                        }
                        catch (Exception e)
                        {
                            Debug.LogError(e.ToString());
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Moving average, in milliseconds, of the gap between received frames.
    /// </summary>
    public double att = 0;
    void OnGUI()
    {
        if (debug)
        {
            GUI.TextArea(new Rect(0, 80, 100, 20), "sCount:"+syncFrames.Count );
            GUI.TextArea(new Rect(0, 100, 100, 20), "timeScale:" + CzfFixedUpdateManager.current.timeScale);
            GUI.TextArea(new Rect(0, 120, 100, 20), "延迟(ms):" + att);
        }
    }

    /// <summary>
    /// Counts sends; it is only incremented.
    /// </summary>
    private int sendCount = 0;

    /// <summary>
    /// 调试暂停的时间点
    /// </summary>
    public bool debugPause = false;

    bool pause = false;

    public override void OnDestroy()
    {
        base.OnDestroy();
        if (OnFrameSyncDestory != null)
        {
            OnFrameSyncDestory(this);
        }
    }

    void SetTimeScale()
    {
        if (syncFrames.Count == 0) {
            if (debugPause)
            {
                pause = true;
                Debug.Log("Pause:" + DateTime.Now.Second +"|"+ DateTime.Now.Millisecond);
            }
            CzfFixedUpdateManager.current.timeScale = 0;
        }
        else
        {
            if (debugPause && pause)
            {
                pause = false;
                Debug.Log("Play:" + DateTime.Now.Second + "|" + DateTime.Now.Millisecond);
            }
            // rate = 1 / 0.04 / 3 ≈ 8.33. With 3 queued frames, dValue = 3 - 1 + 8.33 = 10.33,
            // giving 10.33 / 8.33 * 2 ≈ 2.48; with 2 it is ≈ 2.24. A backlog of 1 or less gives 1,
            // so the scale jumps past 2 as soon as the backlog exceeds cacheCount.
            if (syncFrames.Count > cacheCount)
            {
                var rate = 1f / fixedDeltaTime / frameRate;
                var dValue = syncFrames.Count - cacheCount + rate;
                float timeScale = dValue / rate * 2f;

                //时间缩放最大值不能大于10
                if (timeScale > 10)
                {
                    // Reached at 35 or more queued frames; the cap applies before the
                    // multiplication by newGuiderTimeScale.
                    timeScale = 10;
                }
                CzfFixedUpdateManager.current.timeScale = timeScale * newGuiderTimeScale;

            }
            else
            {
                CzfFixedUpdateManager.current.timeScale = 1 * newGuiderTimeScale;
            }
        }
    }

    bool blnStart;

    DateTime lastRec;

    /// <summary>
    /// 接收同步帧
    /// </summary>
    public void ReciveSyncFrame(Hashtable data)
    {
        if (blnStart)
        {
            syncFrames.Enqueue(data);
            // Read only for the debug log.
            var frameId = HashtableTool.GetVal(data, FRAMEID, 0);
            if (GamePara.DEBUG_FRAME)
            {
                foreach (var item in data.Values)
                {
                    if (item is Hashtable)
                    {
                        var ht = (Hashtable)item;
                        if (ht.ContainsKey((byte)3))
                        {
                            Debug.Log("[" + frameId + "]Get:" + DateTime.Now.Second + "|" + DateTime.Now.Millisecond);
                        }
                    }

                }

            }
            // Rescaling on arrival lets playback resume at once after a pause.
            SetTimeScale();
            if (debug)
            {
                var dtTotal = (DateTime.Now - lastRec).TotalMilliseconds;
                // Weight 1/8: an average of 40 with a new 120 ms gap becomes 35 + 15 = 50. Updated
                // only when debug is set.
                att = (att * 7.0 / 8.0) + (dtTotal/8.0);
                lastRec = DateTime.Now;
            }
        }
    }

    void SendSyncFrameTask()
    {
        if (OnPreSendSyncFrame != null)
        {
            // Listeners are expected to call SetSyncFrameData here, before the send event reads
            // the table.
            OnPreSendSyncFrame();
        }

        if (OnSendSyncFrame != null)
        {
            OnSendSyncFrame(syncFrameData);
        }
        if (GamePara.DEBUG_FRAME)
        {
            foreach (var item in syncFrameData.Values)
            {
                if (item is Hashtable)
                {
                    var ht = (Hashtable)item;
                    if (ht.ContainsKey((byte)3))
                    {
                        Debug.Log("["+FightController.current.frameCount + "]Send:" + DateTime.Now.Second + "|" + DateTime.Now.Millisecond);
                    }
                }

            }

        }
        // The same Hashtable that the handlers received is cleared, so they must serialize or copy
        // it before returning.
        syncFrameData.Clear();
        sendCount++;
    }

    /// <summary>
    /// 从真实时间转成游戏时间
    /// </summary>
    [NonSerialized]
    public double nowRate = 0;


    void Update()
    {
        if (blnStart)
        {
            // Real seconds, scaled by newGuiderTimeScale, accumulate. A 0.3 s hitch sends two
            // frames and leaves 0.06 s for next time.
            nowRate += (DateTime.Now - last).TotalSeconds*newGuiderTimeScale;
            last = DateTime.Now;
            var indexTime = fixedDeltaTime * frameRate;
            while (nowRate >= indexTime)
            {
                nowRate -= indexTime;
                SendSyncFrameTask();
            }
        }
    }

    /// <summary>
    /// 设置同步帧数据
    /// </summary>
    public void SetSyncFrameData(object key, object val, int index)
    {
        // Example: SetSyncFrameData(roleAttack, true, 0) sets syncFrameData[0][roleAttack] = true.
        // The index is stored as a boxed int, so it must be read back as an int and not a byte,
        // because Hashtable keys of different boxed types never match.
        Hashtable ht;
        if (syncFrameData.Contains(index))
        {
            ht = (Hashtable)syncFrameData[index];
        }
        else
        {
            ht = new Hashtable();
            syncFrameData[index] = ht;
        }
        ht[key] = val;
    }

    /// <summary>
    /// 获取真式帧数据
    /// </summary>
    public T GetSyncFrameData<T>(object key,int index = 0)
    {
        // A missing index or key gives default(T).
        if (syncFrameData.Contains(index))
        {
            Hashtable ht = (Hashtable)syncFrameData[index];
            if (ht.ContainsKey(key))
            {
                return ht.GetVal<T>(key, default(T));
            }
        }
        return default(T);
    }

    public void MyStart()
    {
        blnStart = true;
        last = DateTime.Now;
        lastRec = DateTime.Now;
        frameCount = 1;
        syncFrames.Clear();
        // Coroutines are stopped before MyFixedUpdate is started, so a repeated MyStart leaves one
        // tick loop.
        StopAllCoroutines();
        CzfFixedUpdateManager.current.StartTask(MyFixedUpdate(), this);
        MyPhysic2D.current.MyStart();
        CzfFixedUpdateManager.current.MyStart();
        // last was just set, so this call adds almost nothing and sends only if time was already
        // owed.
        Update();
    }

    public void MyStop()
    {
        blnStart = false;
        syncFrames.Clear();
        StopAllCoroutines();
        MyPhysic2D.current.MyStop();
        CzfFixedUpdateManager.current.MyStop();
    }
}
