/*
 * Plans a stage-to-stage route for a RoleController and then drives it along that route. MoveToPos
 * derives the jump height and per-tick step from the role's stats. FindRoad maps every reachable
 * stage through recursive TopologyRoad scans, then runs breadth-first layers with PachNextRoad,
 * recording each stage's predecessor. It walks those predecessors back into an ordered list. A
 * coroutine then walks, drops or jumps along the list, walks to the target x, and reports success
 * or failure through the callback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class ZFindRoad
{
    /// <summary>
    /// 寻路保存数据
    /// </summary>
    class FindRoadData
    {
        /// <summary>
        /// Ordered from the start stage to the target stage once FindRoad has reversed it;
        /// MoveByFindRoad needs at least two entries.
        /// </summary>
        public List<Stage> roadList = new List<Stage>();
        public Dictionary<Stage, StageRelation> relationDic;
        /// <summary>
        /// MoveByFindRoad refuses to run this data for any other role.
        /// </summary>
        public RoleController role;
        public Vector2 targetPos;
    }

    /// <summary>
    /// 关卡关系
    /// </summary>
    class StageRelation{
        /// <summary>
        /// Set once TopologyRoad has scanned this stage, so each stage is scanned at most once.
        /// </summary>
        public bool isTopology;//是否已经生成完毕
        /// <summary>
        /// Marks a stage as reached by the breadth-first search, so it is queued and given a
        /// predecessor only once.
        /// </summary>
        public bool isPach;//是否已经广度搜索
        /// <summary>
        /// Never assigned for the start stage, which is marked visited before the search begins.
        /// </summary>
        public Stage lastStage;//从哪个关卡传送过来

        public Stage stage;//这个关卡
        /// <summary>
        /// These links come from probing past the stage's edge at its top height. A neighbour whose
        /// top differs by more than three times deltaLength becomes a down link; otherwise it is a
        /// level link. Only the first neighbour found on each side is kept.
        /// </summary>
        public Stage left;//左边关卡
        public Stage right;//右边关卡
        public Stage leftDown;//左下边关卡
        public Stage rightDown;//右下边关卡
        /// <summary>
        /// Each jump point sits on this stage's top, at the x where a probe one jump height up
        /// found the upper stage.
        /// </summary>
        public Dictionary<Stage,Vector3> ups = new Dictionary<Stage,Vector3>();//可以跳跃到得关卡,key为关卡，value为跳跃点

        public StageRelation(Stage now)
        {
            this.stage = now;
        }
    }

    /// <summary>
    /// 寻路，不会出现重复计算的情况
    /// </summary>
    /// <param name="startPos">起始点</param>
    /// <param name="targetPos">终点</param>
    /// <param name="jumpDelta">跳跃上升位移</param>
    /// <param name="moveDelta">移动速度</param>
    /// <param name="deltaLength">发生碰撞的距离大小</param>
    /// <returns></returns>
    static FindRoadData FindRoad(Vector3 startPos, Vector3 targetPos,float jumpDelta,float moveDelta, float deltaLength, RoleController role)
    {
        // Shared by reference with TopologyRoad and PachNextRoad; both stop doing further work
        // once it passes 10000.
        int findCount = 0;
        Dictionary<Stage, StageRelation> tempRelation = new Dictionary<Stage, StageRelation>();
        Stage startStage = role.team.CheckStage(startPos, deltaLength);//起始关卡
        StageRelation startStageR = new StageRelation(startStage);//起始关卡
        tempRelation.Add(startStage, startStageR);
        // Adds a relation for every stage reachable from the start, so the check below is a
        // reachability test.
        TopologyRoad(startStageR, jumpDelta, moveDelta, deltaLength, role, tempRelation, ref findCount);//拓扑寻路
        Stage targetStage = role.team.CheckStage(targetPos, deltaLength);//目标关卡
        if (!tempRelation.ContainsKey(targetStage))//如果联通路径没找到，则直接返回
        {
            return null;
        }
        // Marking the start visited first stops any neighbour from claiming it as a successor.
        startStageR.isPach = true;
        List<Stage> thisStages = new List<Stage>();
        thisStages.Add(startStage);
        // Each pass expands one breadth-first layer. An empty layer ends the loop, for example
        // when the count cap has stopped expansion.
        while (thisStages.Count>0 && !thisStages.Contains(targetStage))//如果目标地点已经找到，则退出
        {
            thisStages = PachNextRoad(thisStages, tempRelation, ref findCount);
            if (thisStages.Contains(targetStage))
            {
                break;
            }
        }
        if (thisStages.Contains(targetStage))
        {
            FindRoadData findRoadData = new FindRoadData();
            findRoadData.relationDic = tempRelation;
            findRoadData.role = role;
            findRoadData.targetPos = new Vector2(targetPos.x, targetPos.y);
            StageRelation targetStageR = tempRelation[targetStage];
            CzfEvent<StageRelation> InputAction = null;
            // The delegate is declared before it is assigned so that its body can call itself. It
            // appends a stage, follows lastStage back toward the start, and appends the start
            // last.
            InputAction = new  CzfEvent<StageRelation>((addR) => 
            {
                findRoadData.roadList.Add(addR.stage);
                Stage lastStage = addR.lastStage;
                // When the target is the start stage, the start is appended twice. The resulting
                // two-entry list makes the mover skip straight to the final walk.
                if (lastStage == null || lastStage == startStage)
                {
                    findRoadData.roadList.Add(startStage);
                }
                else
                {
                    StageRelation lastStageR = tempRelation[lastStage];
                    if (lastStageR == null)
                    {
                        return;
                    }
                    InputAction(lastStageR);
                }
            });
            InputAction(targetStageR);
            // The walk collects stages from target back to start. For example, predecessors
            // T←B←A←S give [T,B,A,S], and reversing yields [S,A,B,T].
            findRoadData.roadList.Reverse();//路线反转
            // The route is kept only if it leads back to the start stage.
            if (findRoadData.roadList.Count > 0 && findRoadData.roadList[0] == startStage)
            {
                return findRoadData;//这个是初始点
            }
        }
        return null;
    }

    /// <summary>
    /// 拓扑算法，运算比起广度搜索，是不重复算的方式，但是越复杂越浪费时间
    /// </summary>
    static void TopologyRoad(StageRelation nowStageR, float jumpDelta, float moveDelta, float deltaLength, RoleController role, Dictionary<Stage, StageRelation> tempRelation, ref int findCount)
    {
        // Stops re-scanning. The caller also recurses only into stages not yet in the map.
        if (nowStageR.isTopology)//拓扑过了，则退出
        {
            return;
        }
        // Scans run along the stage's top surface, starting from its centre x.
        float stageHightY = nowStageR.stage.myCollider.bounds.max.y;//关卡高度
        float startX = nowStageR.stage.myCollider.bounds.center.x;// 初始偏移x位置
        List<Stage> nextStageList = new List<Stage>();//下一个关卡
        // Probes the point above this stage's top by the jump height plus deltaLength. A different
        // stage found there that is not yet linked becomes a jump target, with the probe x as its
        // jump point.
        CzfEvent<float> InputAction = new CzfEvent<float>((_jumpX) =>
        {
            Stage upStage = role.team.CheckStage(new Vector3(_jumpX, stageHightY + jumpDelta + deltaLength, 0), deltaLength);
            if (upStage != nowStageR.stage && !nowStageR.ups.ContainsKey(upStage))
            {
                float len = Mathf.Abs(_jumpX - upStage.myCollider.bounds.max.x);//跳跃点到上方关卡距离
                // A jump point is kept only if it lies more than 0.2 units from the upper stage's
                // right edge. For example, x=4.9 below an upper stage ending at x=5 is skipped.
                if (len > 0.2f)
                {
                    nowStageR.ups.Add(upStage, new Vector3(_jumpX, stageHightY));
                    if (!nextStageList.Contains(upStage))
                    {
                        nextStageList.Add(upStage);
                    }
                }
            }
        });
        InputAction(startX);//首次jump
        float _startX = startX;
        // Steps left by moveDelta, probing for jumps at each step. Until a left-side neighbour is
        // set, it also checks for a different stage at the top height.
        while (_startX > nowStageR.stage.myCollider.bounds.min.x)
        {
            findCount++;
            if (findCount > 10000)
            {
                break;
            }
            InputAction(_startX);
            _startX -= moveDelta;
            // The scan never goes past the left edge of role.team.stageBase.
            if (_startX < role.team.stageBase.myCollider.bounds.min.x)
            {
                break;
            }
            if (nowStageR.leftDown == null && nowStageR.left == null)
            {
                Stage toStage = role.team.CheckStage(new Vector3(_startX, stageHightY, 0), deltaLength);
                if (toStage != nowStageR.stage)
                {
                    // For example, with deltaLength 0.1, a neighbour whose top is 0.5 lower
                    // becomes a down link, while one 0.2 lower is a level link.
                    if (Mathf.Abs(toStage.myCollider.bounds.max.y - nowStageR.stage.myCollider.bounds.max.y) > deltaLength * 3)
                    {
                        nowStageR.leftDown = toStage;
                    }
                    else
                    {
                        nowStageR.left = toStage;
                    }
                    if (!nextStageList.Contains(toStage))
                    {
                        nextStageList.Add(toStage);
                    }
                }
            }
        }
        float _startXX = startX;
        // The same scan run to the right from the centre.
        while (_startXX < nowStageR.stage.myCollider.bounds.max.x)
        {
            findCount++;
            if (findCount > 10000)
            {
                break;
            }
            InputAction(_startXX);
            _startXX += moveDelta;
            if (_startXX > role.team.stageBase.myCollider.bounds.max.x)
            {
                break;
            }
            if (nowStageR.rightDown == null && nowStageR.right == null)
            {
                Stage toStage = role.team.CheckStage(new Vector3(_startXX, stageHightY, 0), deltaLength);
                if (toStage != nowStageR.stage)
                {
                    if (Mathf.Abs(toStage.myCollider.bounds.max.y - nowStageR.stage.myCollider.bounds.max.y) > deltaLength * 3)
                    {
                        nowStageR.rightDown = toStage;
                    }
                    else
                    {
                        nowStageR.right = toStage;
                    }
                    if (!nextStageList.Contains(toStage))
                    {
                        nextStageList.Add(toStage);
                    }
                }
            }
        }
        // Marked only after both scans. Each newly found stage is then added to the map before the
        // recursion into it, so no stage is scanned twice.
        nowStageR.isTopology = true;
        foreach (var item in nextStageList)
        {
            if (!tempRelation.ContainsKey(item))
            {
                StageRelation stageRelation = new StageRelation(item);
                tempRelation.Add(item, stageRelation);
                TopologyRoad(stageRelation, jumpDelta, moveDelta, deltaLength, role, tempRelation, ref findCount);
            }
        }
    }

    /// <summary>
    /// 广度搜索，做一层搜寻
    /// </summary>
    /// <param name="thisStages"></param>
    /// <param name="relationDic"></param>
    /// <param name="findCount"></param>
    /// <returns></returns>
    static List<Stage> PachNextRoad(List<Stage> thisStages, Dictionary<Stage, StageRelation> relationDic, ref int findCount)
    {
        // Collects the next layer: stages first reached from the current layer, each added at most
        // once.
        List<Stage> result = new List<Stage>();
        // Visits a neighbour only if it is unvisited and records the stage it came from. When
        // several parents share a layer, the first in list order wins, checked in the order left,
        // right, leftDown, rightDown, then ups.
        CzfEvent<Stage, Stage> GetChildrenRoad = new CzfEvent<Stage, Stage>((Stage tempStage, Stage parent) =>
        {
            StageRelation tempRelation = relationDic[tempStage];
            if (tempRelation.isPach == false)
            {
                tempRelation.isPach = true;
                tempRelation.lastStage = parent;
                if (!result.Contains(tempStage))
                {
                    result.Add(tempStage);
                }
            }
        });
        foreach (Stage item in thisStages)
        {
            // Once the shared count passes 10000, the remaining stages of this layer go
            // unexpanded. This can leave the next layer empty and end the search.
            if (findCount > 10000)
            {
                break;
            }
            StageRelation relation = relationDic[item];
            if (relation.left != null)
            {
                GetChildrenRoad(relation.left, item);
                findCount++;
            }
            if (relation.right != null)
            {
                GetChildrenRoad(relation.right, item);
                findCount++;
            }
            if (relation.leftDown != null)
            {
                GetChildrenRoad(relation.leftDown, item);
                findCount++;
            }
            if (relation.rightDown != null)
            {
                GetChildrenRoad(relation.rightDown, item);
                findCount++;
            }
            foreach (var upItem in relation.ups)
            {
                GetChildrenRoad(upItem.Key, item);
                findCount++;
            }
        }
        return result;
    }

    /// <summary>
    /// 根据寻路算法移动到对应位置
    /// </summary>
    static CzfCoroutine MoveByFindRoad(FindRoadData findRoadData, RoleController role, float deltaLength, CzfEvent<bool> callBack)
    {
        // A route needs at least two stages and must have been planned for this same role.
        if (findRoadData == null || findRoadData.roadList.Count <= 1)
        {
            return null;
        }
        if (role == null || findRoadData.role != role)
        {
            return null;
        }
        return role.StartCzfTask(MoveByFindRoadTask(findRoadData, role, deltaLength, callBack));
    }

    /// <summary>
    /// Coroutine that moves the role one route step at a time, waiting one fixed-update tick per
    /// movement step.
    /// </summary>
    static IEnumerator MoveByFindRoadTask(FindRoadData findRoadData, RoleController role, float deltaLength, CzfEvent<bool> callBack)
    {
        // The sign passed to role.Move depends on this flag. To move toward smaller x, the code
        // passes -1 when it is true and 1 when it is false.
        bool left = role.team.left;
        for (int i = 0; i < findRoadData.roadList.Count - 1; i++)
        {
            Stage startStage = findRoadData.roadList[i];
            Stage moveToStage = findRoadData.roadList[i + 1];
            StageRelation startR = findRoadData.relationDic[startStage];
            StageRelation moveToR = findRoadData.relationDic[moveToStage];
            // Level left link: walk until the role reaches the neighbour's right edge, then snap x
            // exactly to that edge, discarding the last step's overshoot.
            if (startR.left == moveToStage)
            {
                float targetX = moveToStage.myCollider.bounds.max.x;
                while (targetX < role.transform.position.x)
                {
                    yield return CzfFixedUpdateManager.wait;
                    role.Move(left ? -1 : 1);
                }
                role.Move(0);
                role.transform.position = role.transform.position.SetX(targetX);
            }
            else if (startR.right == moveToStage)
            {
                float targetX = moveToStage.myCollider.bounds.min.x;
                while (targetX > role.transform.position.x)
                {
                    yield return CzfFixedUpdateManager.wait;
                    role.Move(left ? 1 : -1);
                }
                role.Move(0);
                role.transform.position = role.transform.position.SetX(targetX);
            }
            else if (startR.leftDown == moveToStage)
            {
                // Down link: walk off this stage's left edge, then wait until the role's height is
                // within deltaLength of the lower stage's top.
                float targetX = startStage.myCollider.bounds.min.x;
                while (targetX <= role.transform.position.x)
                {
                    yield return CzfFixedUpdateManager.wait;
                    role.Move(left ? -1 : 1);
                }
                role.Move(0);
                float targetY = moveToStage.myCollider.bounds.max.y;
                while (Mathf.Abs(targetY - role.transform.position.y) > deltaLength)
                {
                    yield return CzfFixedUpdateManager.wait;
                }
            }
            else if (startR.rightDown == moveToStage)
            {
                float targetX = startStage.myCollider.bounds.max.x;
                while (targetX >= role.transform.position.x)
                {
                    yield return CzfFixedUpdateManager.wait;
                    role.Move(left ? 1 : -1);
                }
                role.Move(0);
                float targetY = moveToStage.myCollider.bounds.max.y;
                while (Mathf.Abs(targetY - role.transform.position.y) > deltaLength)
                {
                    yield return CzfFixedUpdateManager.wait;
                }
            }
            else if (startR.ups.ContainsKey(moveToStage))//跳跃过去
            {
                // Jump link: walk to the stored jump x and snap to it, then jump. Wait while the
                // role reports it is jumping, then wait three more ticks.
                Vector3 jumpPos = startR.ups[moveToStage];
                if (jumpPos.x > role.transform.position.x)
                {
                    while (jumpPos.x > role.transform.position.x)
                    {
                        role.Move(left ? 1 : -1);
                        yield return CzfFixedUpdateManager.wait;
                    }
                    role.Move(0);
                    role.transform.position = role.transform.position.SetX(jumpPos.x);
                }
                else if ((jumpPos.x < role.transform.position.x))
                {
                    while (jumpPos.x < role.transform.position.x)
                    {
                        role.Move(left ? -1 : 1);
                        yield return CzfFixedUpdateManager.wait;
                    }
                    role.Move(0);
                    role.transform.position = role.transform.position.SetX(jumpPos.x);
                }
                role.Jump();
                while (role.roleTrans.blnJumping)
                {
                    yield return CzfFixedUpdateManager.wait;
                }
                yield return CzfFixedUpdateManager.wait;
                yield return CzfFixedUpdateManager.wait;
                yield return CzfFixedUpdateManager.wait;
            }
        }
        // If the role does not end within 1.5 times deltaLength of the last stage's top height,
        // the route counts as failed and the callback receives false.
        if (Mathf.Abs(role.transform.position.y - findRoadData.roadList[findRoadData.roadList.Count - 1].myCollider.bounds.max.y) > deltaLength * 1.5f)
        {//最后一个关卡
            if (callBack != null)
            {
                callBack(false);
            }
            yield break;
        }
        //移动到对应位置
        if (findRoadData.targetPos.x > role.transform.position.x)
        {
            // Final walk along the last stage to the target x, snapped exactly, before success is
            // reported.
            while (findRoadData.targetPos.x > role.transform.position.x)
            {
                yield return CzfFixedUpdateManager.wait;
                role.Move(left ? 1 : -1);
            }
            role.Move(0);
            role.transform.position = role.transform.position.SetX(findRoadData.targetPos.x);
        }
        else if (findRoadData.targetPos.x < role.transform.position.x)
        {
            while (findRoadData.targetPos.x < role.transform.position.x)
            {
                yield return CzfFixedUpdateManager.wait;
                role.Move(left ? -1 : 1);
            }
            role.Move(0);
            role.transform.position = role.transform.position.SetX(findRoadData.targetPos.x);
        }
        if (callBack != null)
        {
            callBack(true);
        }
    }

    /// <summary>
    /// 运动到对应位置
    /// </summary>
    /// <param name="startPos"></param>
    /// <param name="targetPos"></param>
    /// <param name="role"></param>
    /// <param name="callBack"></param>
    /// <returns></returns>
    public static CzfCoroutine MoveToPos(Vector3 startPos, Vector3 targetPos, float deltaLength, RoleController role, CzfEvent<bool> callBack)
    {
        float jumpSpeed = role.info.GetVal<float>("jumpspeed");
        float jumpGravity = role.info.GetVal<float>("jumpgravity");
        // Time to reach the apex, using the speed and gravity stored in role.info.
        float jumpTime = jumpSpeed / jumpGravity;//跳跃时间
        // Apex height is v·t − |g|·t²/2. For example, speed 10 and gravity 20 give t = 0.5 and a
        // height of 5 − 2.5 = 2.5.
        float jumpDelta = jumpSpeed * jumpTime - Mathf.Abs(jumpGravity) * jumpTime * jumpTime / 2;//跳跃高度
        float moveSpeed = role.info.GetVal<float>("movespeed");
        // Distance covered in one fixed-update tick, used as the scan step in TopologyRoad.
        float moveDelta = moveSpeed * CzfFixedUpdateManager.deltaTime;
        FindRoadData findRoadData = FindRoad(startPos, targetPos, jumpDelta, moveDelta, deltaLength, role);
        if (findRoadData != null)
        {
            return MoveByFindRoad(findRoadData, role, deltaLength, callBack);
        }
        // Returns null when no route is found or it cannot be run; in that case the callback is
        // never invoked.
        return null;
    }
}
