/*
 * Builds up mage points each fixed step and lets the role spend a full bar on one of its rune
 * skills. MyStart picks the mage ids from the first four entries of the formation's skill list and
 * sets the bar size. RandOne offers a random choice among ids not yet owned, and CreateMage spends
 * the bar, creates the rune and draws a new offer. For the local player's role, every tenth step
 * FightController.OnCanCreateMage receives the offer and the bar's state, and while the role is
 * dead or nothing is left to offer the bar stays at zero.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RoleMage : MonoBehaviour
{
    const float needPoint = 1000;
    RoleController role;
    /// <summary>
    /// Skill ids whose config modelid differs from their own id; this is the pool RandOne draws
    /// from.
    /// </summary>
    List<int> allMage = new List<int>();
    [System.NonSerialized]
    public Transform runesPos;
    /// <summary>
    /// Runes currently alive, keyed by mage id. An entry is removed when its rune is destroyed
    /// while the role lives.
    /// </summary>
    Dictionary<int, SkillServant> hasMage = new Dictionary<int, SkillServant>();
    [System.NonSerialized]
    public float myNeedPoint;
    [System.NonSerialized]
    public float magePoint;
    List<int> lastMarges = new List<int>();
    [System.NonSerialized]
    public List<int> randMage;
    /// <summary>
    /// Counts down fixed steps between OnCanCreateMage notifications.
    /// </summary>
    int canCreateMargeCount = 10;
    public void MyStart(RoleController role)
    {
        runesPos = transform.Find("RunesPos");
        Hashtable template = GamePara.roleTemplate[role.roleId];
        string skillArr = HashtableTool.GetVal<string>(role.formation, "skills");
        List<int> allSkills = new List<int>();
        int count = 0;
        allMage.Clear();
        foreach (string item in skillArr.Split(','))
        {
            if (item != string.Empty)
            {
                //字符串不要等于null or string.empty; 策划改配置出现:;
                count++;
                // Only the first four non-empty entries are considered.
                if (count > 4)
                {
                    break;
                }
                int skillId = System.Convert.ToInt32(item);
                allSkills.Add(skillId);
                Hashtable skill = GamePara.GetSkillConfig(skillId);
                if (HashtableTool.GetVal<int>(skill, "modelid") != skillId)
                {
                    allMage.Add(skillId);
                }
            }
        }
        magePoint = 0;
        this.role = role;
        // The bar size uses integer division: with three mage ids, 4000 / 3 gives 1333. An empty
        // allMage makes the division throw.
        myNeedPoint = 4000 / allMage.Count;
    }

    /// <summary>
    /// Returns up to selectMargeCount distinct ids chosen at random from allMage minus those in
    /// hasMage, or null when none remain.
    /// </summary>
    List<int> RandOne()
    {
        List<int> leftMage = new List<int>();
        leftMage.AddRange(allMage);
        foreach (int value in hasMage.Keys)
        {
            if (value != 0)
            {
                leftMage.Remove(value);
            }
        }
        if (leftMage.Count == 0)
        {
            return null;
        }
        List<int> randMage = new List<int>();
        for (int i = 0; i < HashtableTool.GetVal<int>(GamePara.gameConfig, "selectMargeCount"); i++)
        {//取决与全局配置文件
            int pos = Random.Range(0, leftMage.Count);
            int cardId = leftMage[pos];
            leftMage.Remove(cardId);
            randMage.Add(cardId);
            if (leftMage.Count == 0)
            {
                break;
            }
        }
        return randMage;
    }

    public void CreateMage(int mageId)
    {
        // Does nothing until the bar is full. The points are spent even when the rune already
        // exists or none is created.
        if (magePoint < myNeedPoint)
        {
            return;
        }
        if (!hasMage.ContainsKey(mageId))//如果没有徽章的话我们可以激活这个徽章
        {
            SkillServant sc = SkillServantManager.current.GetRune(mageId, role, mageId, null);
            if (sc != null)
            {
                sc.OnMyDestroy += (sc_, fRole) =>
                {
                    if (!role.death)
                    {
                        hasMage.Remove(mageId);
                        // The skill list is refreshed after the frame ends.
                        StartCoroutine(AfterMageDestory());
                    }
                };
                hasMage[mageId] = sc;
            }
        }
        magePoint -= myNeedPoint;
        lastMarges.Clear();
        lastMarges.Add(mageId);
        randMage = RandOne();//产生随机
        FightController.current.SkillChange(role);
    }
    System.Collections.IEnumerator AfterMageDestory()
    {
        yield return new WaitForEndOfFrame();
        FightController.current.SkillChange(role);
    }

    void CheckCanCreateMage()
    {
        if (randMage == null)
        {
            randMage = RandOne();
        }
        CanCreateMage(randMage);
    }


    void CanCreateMage(List<int> randMage)
    {
        // Runs only for the local player's role with a listener, and notifies only on every tenth
        // call.
        if (role == FightController.current.roleController && FightController.OnCanCreateMage != null)
        {
            canCreateMargeCount -= 1;
            if (canCreateMargeCount <= 0)
            {
                canCreateMargeCount = 10;
                FightController.OnCanCreateMage(randMage, magePoint, myNeedPoint);
            }
        }
    }
    CzfCoroutine myTask;
    void OnEnable()
    {
        // Stopping first keeps a re-enable from running two loops. The loop waits one step before
        // its first update, by which time RoleController has called MyStart right after
        // AddComponent.
        CzfFixedUpdateManager.current.StopTask(myTask);
        myTask = CzfFixedUpdateManager.current.StartTask(MyFixedTask(), this);
    }
    System.Collections.IEnumerator MyFixedTask()
    {
        while (true)
        {
            yield return CzfFixedUpdateManager.wait;
            MyFixedUpdate();
        }
    }
    void MyFixedUpdate()
    {
        CheckCanCreateMage();
        if (role.death || randMage == null)
        {
            magePoint = 0;
        }
        else
        {
            // Points grow by margePointSpeed times step time times the recover rate, capped at the
            // bar size.
            magePoint += HashtableTool.GetVal<float>(GamePara.gameConfig, "margePointSpeed") * CzfFixedUpdateManager.deltaTime * GamePara.DEFAULT_MAGE_RECOVER_SPEED_RATE;
            magePoint = FloatTool.Clamp(magePoint, 0, myNeedPoint);
        }
    }
}
