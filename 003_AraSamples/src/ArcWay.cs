/*
 * Bends a SkillArrow's flight into an arc. MyStart runs on the arrow's start event, resets the
 * clock and binds Fly to OnFly. On its first call Fly fixes the endpoints and a random pivot, then
 * on each call it moves the arrow along a slerp around that pivot and stores the step as nowSpeed.
 */
using UnityEngine;

public class ArcWay : MonoBehaviour {

    public float min = 30f;
    public float max = 80f;

    private SkillArrow arrow;
    private Vector3 fromPos;
    private Vector3 toPos;
    private float time = 0;
    private float totalTime = 0;
    private Vector3 addV;

    private void Awake() {
        arrow = GetComponent<SkillArrow>();
        arrow.OnMyStart -= MyStart; ;
        arrow.OnMyStart += MyStart;
    }

    private void MyStart(SkillCreated sc) {
        time = 0;
        if (arrow.OnFly != null) {
            Debug.LogError("箭矢上重复绑定改变轨迹效果!!!");
        }
        arrow.OnFly -= Fly;
        arrow.OnFly += Fly;
    }

    private float Fly(SkillArrow arrow, float deltaTime) {
        if (time == 0) {//第一帧
            fromPos = transform.position;
            toPos = (Vector3)arrow.target;

            Vector3 center = (fromPos + toPos) * 0.5f;
            Vector3 addPos = new Vector3(0, FightController.Rand(min, max), 0);

            addV = center + addPos;
            if (FightController.Rand(100) < 50) {//随机翻转弧线方向
                addV = center - addPos;
            }
            
            totalTime = (toPos - fromPos).magnitude / arrow.nowSpeed.magnitude;

            // The endpoints become vectors from the pivot. For example, from (0,0,0) to (10,0,0)
            // with pivot (5,40,0) gives (-5,-40,0) and (5,-40,0); their slerp at 0.5, plus the
            // pivot, lands at (5,-0.31,0).
            fromPos -= addV;
            toPos -= addV;

        }

        time += deltaTime;
        Vector3 newPos = Vector3.SlerpUnclamped(fromPos, toPos, time / totalTime);
        newPos += addV;
        Vector3 change = newPos - transform.position;
        arrow.nowSpeed = change;
        transform.position = newPos;
        arrow.transform.rotation = QuaternionTool.SetZ(Quaternion.identity,-VectorTool.GetAngle(Vector2.right,arrow.nowSpeed));
        return change.magnitude;
    }

}
