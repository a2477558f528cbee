/*
 * A collectible energy orb attached to a SkillServant. Starting the servant grows the orb's whole
 * hierarchy from zero to its original scale over about one second and starts a wandering movement.
 * It also enables the collider once bornTime has passed. MyTask destroys the servant when its
 * HpSlider value reaches zero or when dealTime runs out. When a role destroys the servant, that
 * role gets the orb's energy and a yellow number appears on the fight canvas.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnergyBall : MonoBehaviour
{
    float dealTime = 0;
    public float speed = 0;

    public int energy;
    float range = 4;

    SkillServant servant;
    public float bornTime = 0.4f;
    BoxCollider2D boxCollider;
    CzfCoroutine coroutine;


    private void Awake()
    {
        boxCollider = GetComponent<BoxCollider2D>();
        servant = GetComponent<SkillServant>();
        // Removing before adding keeps a single subscription even if Awake runs again on a pooled
        // object.
        servant.OnMyStart -= MyStart;
        servant.OnMyStart += MyStart;
        servant.OnMyDestroy -= MyDestroy;
        servant.OnMyDestroy += MyDestroy;
    }

    public void MyStart(SkillCreated sc)
    {
        MonoBehaviourTool.StartCzfTask(this, MyTask());
        MonoBehaviourTool.StopCzfTask(servant, coroutine);
        // MyMove reads speed only after its first wait, so a SetValue call made right after start
        // still takes effect.
        CzfCoroutine cc = MonoBehaviourTool.StartCzfTask(servant, MyMove);
        servant.AddAction(cc);
        coroutine = MonoBehaviourTool.StartCzfTask(this, MyBorn());
    }
    /// <summary>
    /// Walks the hierarchy depth first, collecting every transform and its original local scale.
    /// Each transform appears once in a hierarchy, so Dictionary.Add never meets a duplicate key.
    /// </summary>
    void CheckChild(Transform trans,List<Transform> list,Dictionary<Transform,Vector3> oldSizes)
    {
        list.Add(trans);
        oldSizes.Add(trans, trans.localScale);
        for(int i = 0; i < trans.childCount; i++)
        {
            CheckChild(trans.GetChild(i), list, oldSizes);
        }
    }
    IEnumerator MyTask()
    {
        List<Transform> allEnergyTrans = new List<Transform>();

        Dictionary<Transform, Vector3> oldSizes = new Dictionary<Transform, Vector3>();
        CheckChild(transform, allEnergyTrans, oldSizes);
        foreach (Transform child in allEnergyTrans)
        {
            child.localScale = Vector3.zero;
        }
        float sizeTime = 0;

        while (true)
        {
            float time = 0;
            // The HP and lifetime checks run inside this random short interval of tenths of a
            // second. A further HP check follows each interval.
            float stay = FightController.Rand(1, 5)/10f;
            while(time < stay)
            {
                sizeTime += CzfFixedUpdateManager.deltaTime;
                // The scale factor equals the seconds since start; for example, at 0.5 s every
                // part is at half its original scale. From 1 to 1.1 s the factor is clamped to 1.
                // After 1.1 s the scales are left alone at full size.
                float sizeBili = sizeTime / 1f;
                if (sizeBili < 1.1f)
                {
                    sizeBili = Mathf.Clamp(sizeBili, 0, 1);
                    foreach (Transform child in allEnergyTrans)
                    {
                        child.localScale = oldSizes[child] * sizeBili;
                    }
                }

                yield return CzfFixedUpdateManager.wait;

                float value = servant.GetComponent<HpSlider>().value;
                if (value <= 0)
                {
                    servant.MyDestroy();//死亡
                }
                // dealTime counts down the orb's lifetime set by SetValue. Once it drops below
                // zero, the servant is destroyed.
                dealTime -= CzfFixedUpdateManager.deltaTime;
                if(dealTime < 0)
                {
                    servant.MyDestroy();
                }
                time += CzfFixedUpdateManager.deltaTime;
            }

            float value1 = servant.GetComponent<HpSlider>().value;
            if (value1 <= 0)
            {
                servant.MyDestroy();//死亡
            }
        }
    }
    public void SetValue(float dealTime, float speed, int energy,float bornTime = 0.4f)
    {
        this.dealTime = dealTime;
        this.speed = speed;
        this.energy = energy;
        this.bornTime = bornTime;
    }

    /// <summary>
    /// A null role means nobody collected the orb, for example when it expired, so no energy is
    /// given.
    /// </summary>
    public void MyDestroy(SkillCreated servant,RoleController role)
    {
        if(role != null)
        {
            FightController.current.ChangeEnergy(role, energy);
            Canvas canvas = FightController.current.beforeCanvas;
            Vector3 worldPos = base.transform.position;
            // The orb's world position is converted to canvas space so the energy number appears
            // where the orb was.
            Vector3 canvasPos = worldPos.WorldPostionToCanvas(canvas);
            CzfSingleton<HarmNumberManager>.current.ShowNums(energy.ToString()
                , canvas.transform, canvasPos, NumColor.yellow);
        }
    }

    IEnumerator MyBorn()
    {
        float time = 0;
        while (true)
        {
            yield return CzfFixedUpdateManager.wait;
            time += CzfFixedUpdateManager.deltaTime;
            // After bornTime the collider is enabled on every step. The loop never ends on its
            // own.
            if (time > bornTime)
            {
                boxCollider.enabled = true;
            }
        } 
    }

    IEnumerator RotateSelf()
    {
        float temp = 0f;
        float index = 1f;
        while (true)
        {
            while (temp < 0.1f)
            {
                yield return CzfFixedUpdateManager.wait;
                temp += CzfFixedUpdateManager.deltaTime;
                Vector2 speed = new Vector2(1.2f* index,2.3f);
                Vector3 pos = (Vector3)speed * CzfFixedUpdateManager.deltaTime + servant.transform.position;
                servant.transform.position = pos;
                servant.transform.RotateAround(servant.transform.position, Vector3.up, 3f);
            }
            index *= -1f;
            temp = 0f;
        }

    }
    /// <summary>
    /// Each call moves the orb once by one fixed step of (-1, 0.6) per second, that is left and up.
    /// </summary>
    public void MyRotate()
    {
        Vector2 speed = new Vector2(-1f,0.6f);
        Vector3 pos = (Vector3)speed * CzfFixedUpdateManager.deltaTime + transform.position;
        transform.position = pos;
    }
    /// <summary>
    /// Repeatedly picks a point 0.7 to 1.0 times range above and up to range to either side, then
    /// travels straight toward it for distance / speed seconds; for example, an offset of (3, 4) at
    /// speed 2 takes 2.5 s.
    /// </summary>
    IEnumerator MyMove()
    {
        yield return CzfFixedUpdateManager.wait;
        // A speed of zero or less leaves the orb still. It also avoids dividing by zero when cost
        // is computed.
        if(speed <= 0)
        {
            yield break;
        }
        while (true)
        {
            Vector3 target = transform.position + Vector3.up * FightController.Rand(range *0.7f, range) + Vector3.left * FightController.Rand(-range, range);
            float cost = (target - transform.position).magnitude / speed;
            target = (target - transform.position).normalized;
            float time = 0;
            while (time < cost)
            {
                yield return CzfFixedUpdateManager.wait;
                time += CzfFixedUpdateManager.deltaTime;
                transform.Translate(target * speed * CzfFixedUpdateManager.deltaTime);
            }
        }
    }
}
