/*
 * Spawns a platform set that temporarily replaces one team's upper stages. On start it wires its
 * stages up as damageable parts, moves onto that team's map and runs HiddenMap. HiddenMap swaps
 * the team's upper-stage list for these stages and, after half a second, hides every map stage
 * except the bottom one. LoadMap.hidden records which servant owns the swap, and only that servant
 * restores the list and the stages on destroy.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Servant20102 : MonoBehaviour
{

    SkillServant servant;
    LoadMap map;
    List<Stage> list;
    public List<Stage> stages;
    List<Stage> oldStages;
    Stage downStage;
    Stage[] mapStages;
    HpSlider slider;
    // Use this for initialization
    void Awake()
    {
        servant = GetComponent<SkillServant>();
        servant.OnMyStart -= ServentStart;
        servant.OnMyStart += ServentStart;
        servant.OnMyDestroy -= ServantDestory;
        servant.OnMyDestroy += ServantDestory;
        slider = GetComponentInChildren<HpSlider>();
        // This runs in Awake so that every stage has a HarmAble before ServentStart fetches it.
        foreach (var item in stages)
        {
            item.gameObject.AddComponent<HarmAble>();
        }
    }

    void ServentStart(SkillCreated sc)
    {
        servant.type = 2;
        foreach (var item in stages)
        {
            HarmAble harm = item.GetComponent<HarmAble>();
            // Each stage reports damage into the shared HpSlider and this servant.
            harm.Init(slider, servant);
            MyCollider2D col = item.GetComponent<MyCollider2D>();
            col.used = true;
        }

        slider.value = slider.maxValue = 100000000;

        string layer;
        // list, map and downStage all come from the same side, and the later swap and restore act
        // on exactly these.
        if (servant.GetTeam() == FightController.current.teamL)
        {
            list = FightMap.current.leftUps;
            layer = "LeftFloor";
            map = FightMap.current.loadL;
            downStage = FightMap.current.leftDown;
        }
        else
        {
            list = FightMap.current.rightUps;
            layer = "RightFloor";
            map = FightMap.current.loadR;
            downStage = FightMap.current.rightDown;
        }

        transform.SetParent(map.transform.parent, false);
        transform.position = map.transform.position;
        transform.localRotation = Quaternion.identity;
        TrasformTool.SetLayer(transform, layer);
        StartCoroutine(HiddenMap());
    }

    IEnumerator HiddenMap()
    {
        // A second servant arriving while the map is already hidden only resets the owner's
        // duration to its max. It never swaps stages, and its own mapStages and oldStages stay
        // unset.
        if (map.hidden != null)
        {
            map.hidden.servant.duration = map.hidden.servant.maxDuration;
        }
        else
        {
            map.hidden = this;
            oldStages = HashtableTool.Clone(list);
            // list is the map's own list object, so clearing and refilling it in place changes the
            // stages the map reports. The clone above must be taken before this point.
            list.Clear();
            list.AddRange(stages);
            mapStages = map.GetComponentsInChildren<Stage>();
            foreach (var item in mapStages)
            {
                if (downStage != item)
                {
                    // Colliders go off at once, while the objects stay visible until the wait
                    // below ends.
                    item.myCollider.enabled = false;
                }
            }
        }
        yield return new WaitForSeconds(0.5f);
        if (servant.startEffect != null)
        {
            servant.startEffect.MyStop();
        }
        // This is checked again because ServantDestory may have cleared map.hidden during the
        // wait.
        if (map.hidden == this)
        {
            foreach (var item in mapStages)
            {
                if (downStage != item)
                {
                    item.gameObject.SetActive(false);
                }
            }
        }
    }
    
    void ServantDestory(SkillCreated sc, RoleController fromRole)
    {
        // Only the owning servant restores, putting back the saved list and reactivating each
        // hidden stage with its collider.
        if (map.hidden == this)
        {
            map.hidden = null;
            list.Clear();
            list.AddRange(oldStages);

            foreach (var item in mapStages)
            {
                if (downStage != item)
                {
                    item.gameObject.SetActive(true);
                    item.myCollider.enabled = true;
                }
            }
        }

    }
}
