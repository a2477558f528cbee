/*
 * Keeps named pools of combat effects and trails, loading each prefab once from Resources and
 * cloning it as needed. The pools go through this class's create, init and retrieve callbacks.
 * Init activates an effect and records it in a per-name set of shown effects. Retrieve parks an
 * effect inactive under this object and drops it from that set. CreateEffect reads that set to
 * refuse a new effect when five of the same name are already active nearby. Awake must run before
 * any use, since it publishes the static current instance and builds both pools; Load prewarms the
 * pools in a coroutine and reports its progress.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 特效管理器
/// </summary>
public class EffectManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so each newly awakened manager replaces the previous one.
    /// </summary>
    public static EffectManager current;

    /// <summary>
    /// CreateEffect stops counting as soon as it has found this many active same-name effects
    /// within 3 units on x and y, and then returns null.
    /// </summary>
    private const int MAX_EFFECT_COUNT = 5;

    private const string EFFECT_PATH = "SkillPrefab/Effects/";//特效的Resource目录

    /// <summary>
    /// 特效对象池
    /// </summary>
    public CzfPool<FightEffect> effectPool;

    /// <summary>
    /// 当前特效
    /// </summary>
    private Dictionary<string, HashSet<FightEffect>> showEffects = new Dictionary<string, HashSet<FightEffect>>();

    /// <summary>
    /// Prefab cache keyed by full Resources path and shared by effects and trails; both folders are
    /// the same, so a name resolves to one cached prefab either way.
    /// </summary>
    private Dictionary<string, GameObject> resourcePrefabs = new Dictionary<string, GameObject>();

    private const string TRAIL_PATH = "SkillPrefab/Effects/";//残影的Resource目录

    /// <summary>
    /// 拖尾对象池
    /// </summary>
    public CzfPool<GameObject> trailPool;

    private void Awake()
    {
        current = this;

        // Each pool gets three callbacks from this class, which build, activate and park instances
        // of a given name.
        effectPool = new CzfPool<FightEffect>(
          EffectPool_Create, EffectPool_Init, EffectPool_Retrieve
          );
        trailPool = new CzfPool<GameObject>(
          TrailPool_Create, TrailPool_Init, TrailPool_Retrieve
          );
    }

    #region Effect

    /// <summary>
    /// Loads and caches the prefab on first use and throws if Resources has none, then clones it. A
    /// clone without a FightEffect gets a ParticleEffect added. The pool key is written into the
    /// object's name, and OnMyDestroy is hooked so that destroying the effect hands it back to the
    /// pool.
    /// </summary>
    private FightEffect EffectPool_Create(string name)
    {
        var path = EFFECT_PATH + name;
        GameObject prefab;
        if (!resourcePrefabs.TryGetValue(path, out prefab))
        {
            prefab = Resources.Load<GameObject>(path);
            if (prefab == null)
            {
                throw new Exception("资源加载不到:" + path);
            }
            resourcePrefabs[path] = prefab;
        }
        var inst = Instantiate(prefab);

        var effect = inst.GetComponent<FightEffect>();
        if (effect == null)
        {
            RemoveNoLow(inst.transform);
            effect = inst.AddComponent<ParticleEffect>();
        }
        effect.name = name;
        effect.OnMyDestroy += EffectPool_Destroy;

        return effect;
    }

    private void EffectPool_Destroy(FightEffect effect)
    {
        // The object's name is the pool key that EffectPool_Create set.
        effectPool.MyDestory(effect, effect.name);
    }

    /// <summary>
    /// Resets scale, activates the effect, runs its MyStart and adds it to the shown set used by
    /// CreateEffect's crowding check.
    /// </summary>
    private void EffectPool_Init(string name, FightEffect effect)
    {
        effect.transform.localScale = Vector3.one;
        effect.gameObject.SetActive(true);

        effect.MyStart();

        //添加到已显示列表中
        var myHashSet = GetHashSet(name);
        myHashSet.Add(effect);
    }

    private void EffectPool_Retrieve(string name, FightEffect effect)
    {
        // Moving the effect under the manager keeps it from being destroyed along with its
        // previous parent.
        effect.transform.SetParent(transform);
        effect.gameObject.SetActive(false);
        //从已显示列表中删除
        var myHashSet = GetHashSet(name);
        myHashSet.Remove(effect);
    }

    /// <summary>
    /// Creates the per-name set on first request, so callers never meet a missing key.
    /// </summary>
    private HashSet<FightEffect> GetHashSet(string name)
    {
        HashSet<FightEffect> myHashSet;
        if (!showEffects.TryGetValue(name, out myHashSet))
        {
            myHashSet = new HashSet<FightEffect>();
            showEffects[name] = myHashSet;
        }

        return myHashSet;
    }

    #endregion Effect

    #region Trail

    /// <summary>
    /// Loads once and clones, like effects, but returns the bare GameObject with its pool key as
    /// its name.
    /// </summary>
    private GameObject TrailPool_Create(string name)
    {
        var path = TRAIL_PATH + name;
        GameObject prefab;
        if (!resourcePrefabs.TryGetValue(path, out prefab))
        {
            prefab = Resources.Load<GameObject>(path);
            if (prefab == null)
            {
                throw new Exception("资源加载不到:" + path);
            }
            resourcePrefabs[path] = prefab;
        }
        var inst = Instantiate(prefab);

        inst.name = name;
        return inst;
    }

    private void TrailPool_Init(string name, GameObject trail)
    {
        trail.SetActive(true);
    }

    private void TrailPool_Retrieve(string name, GameObject trail)
    {
        trail.transform.SetParent(transform);
        trail.SetActive(false);
    }

    /// <summary>
    /// Clears the history of the first TrailRenderer found and of every Ara trail below it before
    /// pooling, so a reused trail does not draw a streak from its old place.
    /// </summary>
    public void TrailDestory(GameObject trail)
    {
        var myTrail = trail.GetComponentInChildren<TrailRenderer>();
        if (myTrail != null)
        {
            myTrail.Clear();
        }
        var trails = trail.GetComponentsInChildren<Ara.AraTrail>();
        if (trails.Length > 0)
        {
            foreach (Ara.AraTrail item in trails)
            {
                item.Clear();
            }
        }

        trailPool.MyDestory(trail, trail.name);
    }

    #endregion Trail

    #region Create

    public GameObject CreateTrail(string name, Vector3 position, Quaternion rotation, Transform parent)
    {
        // SetParent with worldPositionStays false, after which world position and rotation are set
        // directly.
        var trail = trailPool.Get(name);
        //设定位置
        trail.transform.SetParent(parent, false);
        trail.transform.position = position;
        trail.transform.rotation = rotation;
        return trail;
    }

    public FightEffect CreateEffect(string name, Vector3 position, Quaternion rotation, Transform parent, bool checkSame = true)
    {
        //近距离，同类型特效，超级多则取消
        if (checkSame)
        {
            var myHashSet = GetHashSet(name);
            var count = 0;//当前范围内的个数
            foreach (FightEffect item in myHashSet)//还可以显示的数量
            {
                if (item != null
                    && item.gameObject != null
                    && item.gameObject.activeSelf)//已经显示的
                {
                    var itemPosition = item.transform.position;
                    if (Mathf.Abs(itemPosition.x - position.x) < 3  //距离很近
                        && Mathf.Abs(itemPosition.y - position.y) < 3)
                    {
                        count++;
                        if (count >= MAX_EFFECT_COUNT)
                        {
                            return null;
                        }
                    }
                }
            }
        }

        var effect = effectPool.Get(name);
        // Unlike trails, the parent keeps world position here, but position, rotation and scale
        // are all overwritten right after.
        effect.transform.SetParent(parent);
        effect.transform.position = position;
        effect.transform.rotation = rotation;
        effect.transform.localScale = Vector3.one;
        return effect;
    }

    #endregion Create

    public static void RemoveNoLow(Transform trans)
    {
    }

    #region Load

    /// <summary>
    /// 返回加载进度，&bool
    /// </summary>
    /// <param name="myGroup"></param>
    /// <returns></returns>
    public MyLoadAsync Load(MyAssetInfoGroup myGroup)
    {
        // Returns at once; the coroutine fills in progress and isDone over later frames, so
        // callers poll the returned object.
        var myAsync = new MyLoadAsync();
        StartCoroutine(LoadTask(myAsync, myGroup));
        return myAsync;
    }

    private System.Collections.IEnumerator LoadTask(MyLoadAsync myAsync, MyAssetInfoGroup myGroup)
    {
        // Destroys current children and clears both pools before prewarming.
        transform.ClearChildren();
        effectPool.Clear();
        trailPool.Clear();

        // Progress counts asset entries, not instances. Example: with 3 effect entries and 1 trail
        // entry, each finished entry adds 0.25. nowCount is a float so the division is not
        // integer.
        var maxCount = myGroup.effects.Count + myGroup.trails.Count;
        float nowCount = 0;
        foreach (MyAssetInfo item in myGroup.effects)
        {
            // Taking all count instances before returning any makes the pool hold that many
            // separate objects ready for reuse.
            var insts = new FightEffect[item.count];
            for (int i = 0; i < item.count; i++)
            {
                insts[i] = effectPool.Get(item.name);
                if (insts[i] == null)
                {
                    Debug.LogError("找不到特效:" + item.name);
                }
            }

            for (int i = 0; i < item.count; i++)
            {
                effectPool.MyDestory(insts[i], insts[i].name);
            }
            nowCount++;
            myAsync.progress = nowCount / maxCount;
            // Yields one frame per entry so the loading is spread across frames.
            yield return null;
        }

        foreach (MyAssetInfo item in myGroup.trails)
        {
            var insts = new GameObject[item.count];
            for (int i = 0; i < item.count; i++)
            {
                insts[i] = trailPool.Get(item.name);
                if (insts[i] == null)
                {
                    Debug.LogError("找不到拖尾:" + item.name);
                }
            }
            for (int i = 0; i < item.count; i++)
            {
                trailPool.MyDestory(insts[i], insts[i].name);
            }
            nowCount++;
            myAsync.progress = nowCount / maxCount;
            yield return null;
        }

        // Set to 1 outright so that an empty group still ends at full progress.
        myAsync.progress = 1f;
        myAsync.isDone = true;
    }

    public void Clear()
    {
        // Also empties the shown sets and the prefab cache, so the next create loads from
        // Resources again.
        transform.ClearChildren();

        effectPool.Clear();
        trailPool.Clear();
        showEffects.Clear();
        resourcePrefabs.Clear();
    }

    #endregion Load
}
