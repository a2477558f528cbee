/*
 * Drives a servant's idle movement with three coroutines started by Start. JumpTask decides when
 * to jump, and MoveTask alternates standing with walking toward the center of an activity area.
 * ActionTask turns the shared fields moveType, blnJumping, upSpeed and spaceHSpeed into a position
 * each step. A task advances a step only when its Runframe's CanRun returns true, which happens
 * once per RunFrame change. Timings come from ActionData through Rand, ground comes from
 * CheckStage, and a break switches ActionTask into an endless fall.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public abstract class AbilityServantBaseMoveAI : AbilityBase
{
    private ActionData _actionData;
    private System.Random _random;
    /// <summary>
    /// Tolerance for counting the servant as standing on a stage top; used for the stage lookup,
    /// the landing test and JumpTask's ground test.
    /// </summary>
    private float deltaLength = 0.3f;
    private SkillServant _servant;
    /// <summary>
    /// Nearer of the map's two down stages, chosen once in Start; JumpTask measures ground contact
    /// against it.
    /// </summary>
    private Stage downStage;
    /// <summary>
    /// Raised by ActionTask on each step: true while airborne or walking, otherwise false, and
    /// false on every step where the frame cannot run.
    /// </summary>
    public Action<bool> OnJump;
    public Action<bool> OnMove;
    /// <summary>
    /// Current walk direction: -1, 0 or 1. The two decision tasks write it through Move, and
    /// ActionTask reads it.
    /// </summary>
    private int moveType = 0;
    public bool blnJumping = false;
    public float upSpeed = 0;
    private Stage now;
    /// <summary>
    /// Time spent holding upSpeed at zero at the top of a jump.
    /// </summary>
    private float stayTime = 0;
    /// <summary>
    /// Extra horizontal speed applied only while airborne, and zeroed on landing.
    /// </summary>
    public float spaceHSpeed = 0;

    protected AbilityServantBaseMoveAI()
    {
    }

  

    /// <summary>
    /// 开始执行行为
    /// </summary>
    /// <param name="servant">宠物对象</param>
    /// <param name="random">随机器</param>
    /// <param name="jumpFrame">跳跃行为</param>
    /// <param name="moveFrame">移动行为</param>
    /// <param name="actionFrame">自由行为</param>
    /// <param name="actionData">行为数据</param>
    public void Start(SkillServant servant, System.Random random, Runframe jumpFrame, Runframe moveFrame, Runframe actionFrame, ActionData actionData)
    {
        // A null servant only logs. Otherwise the tasks start before downStage is filled, which is
        // in time because each task yields before reading any field.
        if (servant != null)
        {
            _actionData = actionData;
            _random = random;
            _servant = servant;
            MonoBehaviourTool.StartCzfTask(servant, JumpTask(jumpFrame));
            MonoBehaviourTool.StartCzfTask(servant, MoveTask(moveFrame));
            MonoBehaviourTool.StartCzfTask(servant, ActionTask(actionFrame));
            downStage = CheckDownStage(_servant.transform.position);
        }
        else
        {
            UnityEngine.Debug.Log("行动携程初始化失败" + servant);
        }
    }

    public void ResetRandom(System.Random random)
    {
        _random = random;
    }

    /// <summary>
    /// 跳
    /// </summary>
    /// <param name="runFrame"></param>
    /// <returns></returns>
    private IEnumerator JumpTask(Runframe runFrame)
    {
        // Each cycle waits a random jumpInterval time, counted only on steps that may run. The
        // wait is cut short once the servant has spent 0.5 s within deltaLength of downStage's top
        // while walking and not jumping. Then it jumps and walks the way the servant faces.
        while (true)
        {
            yield return CzfFixedUpdateManager.wait;
            if (!runFrame.CanRun)
                continue;
            float stay = 0;
            stay = Rand(_actionData.jumpInterval.x, _actionData.jumpInterval.y);

            float tempWaitMustJump = 0.5f;
            while (stay > 0)
            {
                yield return CzfFixedUpdateManager.wait;
                if (!runFrame.CanRun)
                    continue;
                stay -= CzfFixedUpdateManager.deltaTime;
                if (Mathf.Abs(_servant.transform.position.y - downStage.myCollider.bounds.max.y) < deltaLength && !blnJumping
                    && moveType != 0)
                {
                    // The 0.5 s countdown is not reset when contact lapses, so separate contact
                    // spells within one cycle add up.
                    tempWaitMustJump -= CzfFixedUpdateManager.deltaTime;
                    if (tempWaitMustJump < 0)
                        break;
                }
            }
            // Jump does nothing when already airborne, but the direction is still set.
            Jump();
            Move(_servant.transform.right.x > 0 ? 1 : -1);//朝右跳,朝左跳
        }
    }

    /// <summary>
    /// 移
    /// </summary>
    /// <param name="runFrame"></param>
    /// <returns></returns>
    private IEnumerator MoveTask(Runframe runFrame)
    {
        // Each cycle stands for a random stayInterval time, waits out any jump, then walks toward
        // the actionBounds center for a random time.
        while (true)
        {
            yield return CzfFixedUpdateManager.wait;
            if (!runFrame.CanRun)
                continue;

            float stay = 0;
            stay = Rand(_actionData.stayInterval.x, _actionData.stayInterval.y);

            //站立
            while (stay > 0)
            {
                yield return CzfFixedUpdateManager.wait;
                if (!runFrame.CanRun)
                    continue;

                stay -= CzfFixedUpdateManager.deltaTime;
                if (!blnJumping)
                {
                    // Standing is forced only on the ground; during a jump, the direction JumpTask
                    // set is kept.
                    Move(0);
                }
            }
            //跳跃结束//
            while (blnJumping)
            {
                yield return CzfFixedUpdateManager.wait;
                if (!runFrame.CanRun)
                    continue;
                Move(this.moveType);
            }

            //走
            float centerX = _actionData.actionBounds.center.x;//中心位置
            float len = Mathf.Abs(_actionData.actionBounds.size.x); //活动区域长度
            float len1 = Mathf.Abs(_servant.transform.position.x - _actionData.actionBounds.center.x);//当前位置离中心位置的距离
            // Beyond half the width, the distance used is twice the offset. For example, width 10
            // and offset 7 give len 14; with moveSpeed 2, maxTime is 3.5 and the walk lasts
            // Rand(1.75, 3.5), that is 1.75 to 3.49.
            if (len / 2f < len1)
            {
                len = len1 * 2;
            }
            //目标方向
            int moveType = 0;
            if (_servant.transform.position.x < centerX)
            {
                moveType = 1;
            }
            else
            {
                moveType = -1;
            }

            float maxTime = len / 2f / _actionData.moveSpeed;
            stay = Rand(maxTime / 2f, maxTime);
            // The walk runs past its time while airborne, and IsBreak, which clears when read,
            // ends it at once.
            while (stay > 0 || blnJumping)
            {
                yield return CzfFixedUpdateManager.wait;
                if (!runFrame.CanRun)
                    continue;
                if (runFrame.IsBreak)
                    break;
                stay -= CzfFixedUpdateManager.deltaTime;
                Move(moveType);
            }
        }
    }

    private void Jump()
    {
        if (!blnJumping)
        {
            upSpeed = _actionData.jumpSpeed;
            blnJumping = true;
        }
    }

    private void Move(int moveType)
    {
        this.moveType = moveType;
    }

    /// <summary>
    /// While the frame cannot run, both callbacks report false and nothing moves. A step with no
    /// stage found is skipped entirely, so the servant hangs in place. The first loop runs until
    /// OnBreak fires; the second applies falling only and never ends.
    /// </summary>
    private IEnumerator ActionTask(Runframe runFrame)
    {
        bool isBreak = false;
        // Local flag set by the Runframe's OnBreak event, separate from the Runframe's own IsBreak
        // flag that MoveTask reads.
        runFrame.OnBreak += () => { isBreak = true; };
        while (true)
        {
            yield return CzfFixedUpdateManager.wait;
            if (!runFrame.CanRun)
            {
                if (OnJump != null)
                {
                    OnJump(false);
                }

                if (OnMove != null)
                {
                    OnMove(false);
                }

                continue;
            }

            // The owner's otherTeam is passed, so that team's stages are checked first and then
            // those of its otherTeam.
            now = CheckStage(_servant.transform.position, _servant.owner.team.otherTeam, deltaLength);

            if (now == null)
                continue;

            if (isBreak)
            {
                isBreak = false;
                break;
            }

            Vector3 newPos = _servant.transform.position;
            float deltaTime = CzfFixedUpdateManager.deltaTime;
            // Landing needs upSpeed not rising and the feet within deltaLength of the stage top;
            // the position snaps to the top and all jump state is reset.
            if (upSpeed <= 0 && Mathf.Abs(newPos.y - now.myCollider.bounds.max.y) < deltaLength)
            {
                newPos = newPos.SetY(now.myCollider.bounds.max.y);
                blnJumping = false;
                upSpeed = 0;
                spaceHSpeed = 0;
                if (OnJump != null)
                {
                    OnJump(false);
                }
            }
            else
            {
                blnJumping = true;
                // Vertical motion scales by the servant's move and jump rates; spaceHSpeed adds
                // horizontal drift.
                newPos +=
                    Vector3.up*upSpeed*deltaTime*_servant.status.GetMoveRate()*_servant.status.GetJumpRate() +
                    Vector3.right*spaceHSpeed*deltaTime;
                float change = _actionData.g*deltaTime;
                // When this step would turn a non-negative upSpeed negative, upSpeed is held at 0
                // until about 0.1 s builds up in stayTime. For example, g 20 and dt 0.02 give
                // change 0.4: upSpeed 0.3 drops to 0, stays there for about five steps, then
                // becomes -0.4, and the next step resets stayTime.
                if (upSpeed >= 0 && upSpeed - change < 0)
                {
                    stayTime += deltaTime;
                    if (stayTime >= 0.1f)
                    {
                        upSpeed -= change;
                    }
                    else
                    {
                        upSpeed = 0;
                    }
                }
                else
                {
                    upSpeed -= change;
                    if (stayTime > 0)
                        stayTime = 0;
                }

                if (OnJump != null)
                {
                    OnJump(true);
                }
            }

            if (!moveType.Equals(0))
            {
                // Walking is halved in the air: moveSpeed 2 and dt 0.02 move 0.04 per step on the
                // ground and 0.02 airborne.
                newPos += Vector3.right*_actionData.moveSpeed*deltaTime*moveType*(blnJumping ? 0.5f : 1);
                SetServantArm(_servant, Vector2.right*moveType);
                if (OnMove != null)
                {
                    OnMove(true);
                }
            }
            else
            {
                if (OnMove != null)
                {
                    OnMove(false);
                }
            }

            // The final position is clamped to outBounds on both sides in x, but only from below
            // in y.
            SetServantPosAtRange(_servant, newPos, _actionData.outBounds);
        }

        //失控释放
        Vector2 faildownSpeed = Vector2.zero;
        // After a break, the servant falls with speed growing by g per unit of deltaTime and no
        // ground check; another break restarts the fall from zero speed.
        while (true)
        {
            yield return CzfFixedUpdateManager.wait;
            if (!runFrame.CanRun)
                continue;

            if (isBreak)
            {
                isBreak = false;
                faildownSpeed = Vector2.zero;
            }

            float deltaTime = CzfFixedUpdateManager.deltaTime;
            float faildownChange = _actionData.g*deltaTime;
            faildownSpeed += Vector2.down*faildownChange;
            _servant.transform.position += (Vector3) (faildownSpeed*deltaTime);
        }
    }

    /// <summary>
    /// 自由活动结束
    /// </summary>
    /// <param name="servant"></param>
    public void SetServantPosAtRange(SkillServant servant, Vector3 position, Bounds bounds)
    {
        if (position.x > bounds.max.x)
        {
            position = position.SetX(bounds.max.x);
        }
        else if (position.x < bounds.min.x)
        {
            position = position.SetX(bounds.min.x);
        }
        if (position.y < bounds.min.y)
        {
            position = position.SetY(bounds.min.y);
        }
        servant.transform.position = position;
    }

    /// <summary>
    /// Returns a two-decimal value from min inclusive to max exclusive, swapping reversed bounds.
    /// For example, Rand(1.5, 3) draws Next(150, 300) and returns 1.50 to 2.99; equal bounds return
    /// that value.
    /// </summary>
    public float Rand(float min, float max)
    {
        if (min > max)
        {
            float temp = max;
            max = min;
            min = temp;
        }
        return (float) _random.Next((int) (min*100), (int) (max*100))/100;
    }

    /// <summary>
    /// A team's down stage counts only when the point's x lies within the stage collider's
    /// horizontal extent. Otherwise the other team is tried with the same rule, and null means no
    /// stage.
    /// </summary>
    protected Stage CheckStage(Vector2 nowVec, Team team, float deltaLength)
    {
        Stage now = team.CheckStage(nowVec, deltaLength);
        if (now == team.down)
        {
            if (nowVec.x > now.myCollider.bounds.max.x || nowVec.x < now.myCollider.bounds.min.x)
                now = null;
        }

        if (now == null)
        {
            now = team.otherTeam.CheckStage(nowVec, deltaLength);
            if (now == team.otherTeam.down)
            {
                if (nowVec.x > now.myCollider.bounds.max.x || nowVec.x < now.myCollider.bounds.min.x)
                    now = null;
            }
        }
        return now;
    }

    /// <summary>
    /// 垂直方向下落在阶梯上，不会调用
    /// </summary>
    /// <param name="nowVec"></param>
    /// <param name="team"></param>
    /// <param name="deltaLength"></param>
    /// <returns></returns>
    protected Stage StandAtCheckStage(Vector2 nowVec, Team team, float deltaLength)
    {
        // Additionally drops the stage when the point is more than deltaLength above its top.
        var stage = CheckStage(nowVec, team, deltaLength);
        if (stage != null)
        {
            if (nowVec.y - deltaLength > stage.myCollider.bounds.max.y)
                stage = null;
        }
        return stage;
    }

    protected Stage CheckDownStage(Vector2 nowVec)
    {
        // Chooses by horizontal distance to each collider center; a tie picks rightDown.
        float disL = Mathf.Abs(nowVec.x - FightMap.current.leftDown.myCollider.bounds.center.x);
        float disR = Mathf.Abs(nowVec.x - FightMap.current.rightDown.myCollider.bounds.center.x);
        return disL < disR ? FightMap.current.leftDown : FightMap.current.rightDown;
    }


    /// <summary>
    /// Non-positive speed gives zero. Otherwise speed rises in steps of 3 until
    /// ParabolicInitialVelocity returns solutions. Of the first two solutions, the one closer in
    /// angle to the start-to-end line is returned; a zero vector counts as 180 degrees, and a tie
    /// returns the second.
    /// </summary>
    public Vector2 GetSpeed(Vector2 startPos, Vector2 endPos, float g, float speed)
    {
        if (speed <= 0)
        {
            return Vector2.zero;
        }
        List<Vector2> speeds = null;
        while (speeds == null || speeds.Count==0)
        {
            speeds = MathTool.ParabolicInitialVelocity(startPos, endPos, g, speed);
            speed += 3;
        }
        Vector2 dis = endPos - startPos;
        float angle1 = 180;
        float angle2 = 180;
        if (speeds[0] != Vector2.zero)
        {
            angle1 = Vector2.Angle(dis, speeds[0]);
        }
        if (speeds[1] != Vector2.zero)
        {
            angle2 = Vector2.Angle(dis, speeds[1]);
        }
        if (angle1 < angle2)
        {
            return speeds[0];
        }
        return speeds[1];
    }

    public void SetServantArm(SkillServant servant, Vector2 armVec)
    {
        // A zero vector leaves the rotation unchanged.
        if (armVec.Equals(Vector2.zero))
            return;
        float angle = Vector3.right.GetAngle(armVec);

        // The angle is negated and wrapped into 0 to 360 before a branch is chosen.
        angle = -angle;
        if (angle < 0)
            angle = angle + 360;

        servant.transform.rotation = Quaternion.identity.SetZ(0);

        // The rotation is reset first; only angles above 90 and up to 270 turn the servant 180
        // degrees about world up, and other angles keep the reset rotation.
        if (angle <= 90)
        {
            return;
        }
        if (angle <= 180 && angle > 90)
        {
            servant.transform.RotateAround(servant.transform.position, Vector3.up, 180);
            return;
        }
        if (angle <= 270 && angle > 180)
        {
            servant.transform.RotateAround(servant.transform.position, Vector3.up, 180);
            return;
        }
        if (angle < 360)
        {
            return;
        }
    }

    /// <summary>
    /// Gate for one task: SetState(true) bumps RunFrame, whose change event sets the run flag, and
    /// SetState(false) clears it. CanRun and IsBreak clear their flags when read, so each grant
    /// makes only one read return true.
    /// </summary>
    public class Runframe
    {
        //是否可以进行行为，，关联下层的RunFrame
        private bool _canRun = false;
        //中断跳出死循环
        private bool _isBreak;

        //回合
        private int _runFrame;

        public Runframe()
        {
            // The class subscribes to its own events so the flags follow them even with no outside
            // listener.
            OnRunframeChanged += () => { _canRun = true; };
            OnBreak += () => { _isBreak = true; };
        }

        public event Action OnBreak;

        public event Action OnRunframeChanged;

        public void SetState(bool state)
        {
            if (state)
            {
                RunFrame++;
            }
            else
            {
                _canRun = false;
            }
        }


        public int RunFrame
        {
            get { return _runFrame; }
            // Events fire only on a real change; assigning the current value does nothing.
            set
            {
                int temp = _runFrame;
                _runFrame = value;
                if (temp != _runFrame && OnRunframeChanged != null)
                {
                    OnRunframeChanged();
                }
            }
        }

        public void Break()
        {
            if (OnBreak != null)
            {
                OnBreak();
            }
        }

        #region

        public bool CanRun
        {
            get
            {
                bool res = _canRun;
                _canRun = false;
                return res;
            }
        }
        
        public bool IsBreak
        {
            get
            {
                bool res = _isBreak;
                _isBreak = false;
                return res;
            }
        }

        #endregion
    }

    /// <summary>
    /// Tuning for one servant: areas, x..y ranges passed to Rand, and speeds that are multiplied by
    /// deltaTime.
    /// </summary>
    public class ActionData
    {
        //动作的范围
        public Bounds actionBounds;
        //回归动作范围
        public Bounds outBounds;
        //跳跃概率
        public Vector2 jumpInterval;
        //无跳跃概率
        public Vector2 stayInterval;

        public float jumpSpeed;
        /// <summary>
        /// Amount taken from upSpeed per unit of deltaTime, and the fall acceleration after a
        /// break.
        /// </summary>
        public float g;
        public float moveSpeed;
    }
}
