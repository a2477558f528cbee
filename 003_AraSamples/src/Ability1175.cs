/*
 * Plays a one-shot effect when the servant is destroyed with no hp left. MyStart hooks MyDestroy
 * onto the servant's OnMyDestroy, removing it first so it is never added twice, and MyStop unhooks
 * it. The effect spawns at the servant's position under the owner team's plat.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 当血量到0后，播放特效
/// </summary>
public class Ability1175 : AbilityBase
{
    public string effectName;
    private bool isPlay = false;
    private SkillServant servant;
    public override void LoadConfig(Hashtable config)
	{
		base.LoadConfig(config);
		string[] paramArray = HashtableTool.GetVal<string>(config, "abilitynumber").Split('|');
        paramArray.
            GetNextElement(out effectName, "null");
    }

    public override void MyStart()
	{
		base.MyStart();
        servant = sa.GetComponentInParent<SkillServant>();
        if(servant == null)
        {
            Debug.Log("Ability1175只能使用在召唤物身上");
            return;
        }
        isPlay = false;
        servant.OnMyDestroy -= MyDestroy;
        servant.OnMyDestroy += MyDestroy;
	}

	public override void MyStop() {
        base.MyStop();
        if(servant != null)
        {
            servant.OnMyDestroy -= MyDestroy;
            isPlay = false;
        }
    }

    private void MyDestroy( SkillCreated target, RoleController role)
    {
        if(isPlay)
            return;
        if(servant.harmAble == null)
            return;
        // A destroy while hp is above 0 plays nothing and leaves isPlay false, so a later destroy
        // at zero hp can still play.
        if(servant.harmAble.slider.value > 0f)
            return;
        // isPlay is set before the "null" name check, so later destroy calls are ignored even when
        // no effect is configured.
        isPlay = true;
        if(effectName == "null")
            return;
        EffectManager.current.CreateEffect(effectName, servant.transform.position, Quaternion.identity, servant.owner.team.plat, true);
    }
}
