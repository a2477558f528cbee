/*
 * Raises the damage multiplier of the object this servant is attached to according to the layer
 * count of an overlay buff with the configured id. MyStart clears earlier state, hooks
 * OnAddToTarget and looks for the buff among SkillServants under the servant's buff holder,
 * polling each tick with SearchTask if it is not there yet. Each layer change or new target calls
 * UpdateState, which removes the previous multiplier before adding a new one. MyStop removes the
 * multiplier and unhooks both events.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// 伤害提升-随叠加buff改变状态(不能共用)
/// 0 单例提升
/// 1 叠加提升
/// 参数4:有效叠加buffId
/// </summary>
public class Ability1166 : AbilityBase
{
    public float hurtRate;
    public int maxLayer;
    public int overlayType;
    public string buffID;
    private SkillServant servant;
    private Ability_OverlayBuff overlayBuff;
    private CzfCoroutine searchCoro;
    private MonoBehaviour buffTarget;
    /// <summary>
    /// Removes the multiplier most recently added, from the same object; null when nothing is
    /// applied.
    /// </summary>
    private CzfEvent RemoveStatuAction;
    public override void LoadConfig(System.Collections.Hashtable config)
    {
        base.LoadConfig(config);
        string[] para = HashtableTool.GetVal<string>(config, "abilitynumber", null).Split('|');
        // Parameters in '|' order: rate per layer, layer cap, 0 for multiplicative or 1 for
        // additive stacking, overlay buff id.
        para.GetNextElement(out hurtRate, 0)
        .GetNextElement(out maxLayer, 1)
        .GetNextElement(out overlayType, 1)
        .GetNextElement(out buffID, "null");
    }
    public override void MyStart()
    {
        base.MyStart();
        // Unhooks from the buff found by a previous start so its layer changes no longer apply.
        if (overlayBuff != null)
        {
            overlayBuff.OnBuffLayerChanged -= BuffLayerChanged;
        }
        overlayBuff = null;
        if (RemoveStatuAction != null)
        {
            RemoveStatuAction();
            RemoveStatuAction = null;
        }
        buffTarget = null;
        servant = sa.GetComponentInParent<SkillServant>();
        if (servant==null)
        {
            Debug.LogError("Ability1166挂载错误");
            return;
        }
        servant.OnAddToTarget += AddToTarget;
        SearchOverlayBuff();
        if (overlayBuff == null)
        {
            servant.StopCzfTask(searchCoro);
            searchCoro = servant.StartCzfTask(SearchTask());
        }
        else
        {
            UpdateState(overlayBuff.BuffLayer);
        }
        
    }
    private void AddToTarget(MonoBehaviour target)
    {
        // The multiplier is moved off the old target before switching.
        if (RemoveStatuAction!=null)
        {
            RemoveStatuAction();
            RemoveStatuAction = null;
        }
        buffTarget = target;
        if (overlayBuff != null)
        {
            UpdateState(overlayBuff.BuffLayer);
        }
    }
    
    private void SearchOverlayBuff()
    {
        var servants = servant.buffParent.GetComponentsInChildren<SkillServant>();
        for (int i = 0; i < servants.Length; i++)
        {
            // Stops the outer loop after the first match, so the first buff in child order wins.
            if (overlayBuff != null)
            {
                break;
            }
            var buffServant = servants[i];
            for (int j = 0; j < buffServant.allAffix.Count; j++)
            {
                var abi = buffServant.allAffix[j].ablility as Ability_OverlayBuff;
                if (abi != null && abi.BuffID==buffID)
                {
                    overlayBuff = abi;
                    break;
                }
            }
        }
        if (overlayBuff!=null)
        {
            // Removing before adding keeps repeated searches from subscribing twice.
            overlayBuff.OnBuffLayerChanged -= BuffLayerChanged;
            overlayBuff.OnBuffLayerChanged += BuffLayerChanged;
        }
    }

    /// <summary>
    /// The buff id passed with the event is not checked; only layers of the buff found by the
    /// search arrive here.
    /// </summary>
    private void BuffLayerChanged(string buffID,int buffLayer)
    {
        UpdateState(buffLayer);
    }
    private void UpdateState(int buffLayer)
    {
        if (RemoveStatuAction!=null)
        {
            RemoveStatuAction();
            RemoveStatuAction = null;
        }
        // Without a target the previous multiplier is still removed, but nothing new is applied
        // until AddToTarget sets one.
        if (buffTarget==null)
        {
            return;
        }
        if (buffLayer>maxLayer)
        {
            // Layers above the cap count as the cap; e.g. maxLayer 5 with 7 layers gives 5.
            buffLayer = maxLayer;
        }
        float buffValue = 1;
        switch (overlayType)
        {
            //单例和叠加只是这里有区别
            case 0:
                buffValue += hurtRate;
                // Multiplicative: hurtRate 0.1 at 3 layers gives 1.1^3 = 1.331.
                buffValue = Mathf.Pow(buffValue, buffLayer);
                break;
            case 1:
                // Additive: the same values give 1 + 0.3 = 1.3; any other overlayType leaves the
                // value at 1.
                buffValue += hurtRate * buffLayer;
                break;
        }
        Debug.Log("当前buff层数:"+buffLayer+" 伤害增加量:"+buffValue);
        RoleController _role;
        if ((_role=buffTarget as RoleController)!=null)
        {
            if (_role.harmAble!=null)
            {
                _role.harmAble.harmRate.Add(buffValue);
                // The closure keeps this role and value so the same entry can be removed later.
                RemoveStatuAction = () =>
                {
                    _role.harmAble.harmRate.Remove(buffValue);
                };
            }
        }
        else
        {
            SkillServant _servant;
            if ((_servant=buffTarget as SkillServant)!=null)
            {
                if (_servant.harmAble != null)
                {
                    _servant.harmAble.harmRate.Add(buffValue);
                    RemoveStatuAction = () =>
                    {
                        _servant.harmAble.harmRate.Remove(buffValue);
                    };
                }
            }
        }
    }
    private IEnumerator SearchTask()
    {
        // Polls once per fixed tick until a matching buff appears, then applies its current layer.
        while (overlayBuff==null)
        {
            yield return CzfFixedUpdateManager.wait;
            SearchOverlayBuff();
        }
        UpdateState(overlayBuff.BuffLayer);
    }
    public override void MyStop()
    {
        base.MyStop();
        if (servant!=null)
        {
            servant.StopCzfTask(searchCoro);
            servant.OnAddToTarget -= AddToTarget;
        }
        if (RemoveStatuAction!=null)
        {
            RemoveStatuAction();
            RemoveStatuAction = null;
        }
        if (overlayBuff!=null)
        {
            overlayBuff.OnBuffLayerChanged -= BuffLayerChanged;
        }
    }
}
