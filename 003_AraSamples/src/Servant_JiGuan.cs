/*
 * Turns a servant into a capture platform: while any role stands on its Stage, a progress value
 * fills and lights pre-built effects one by one. When progress is full, it spawns the servant
 * named by CreateId and destroys itself. Awake builds the hidden effects and hooks the servant's
 * start and destroy events. ServentStart zeroes progress, registers the Stage in the left or right
 * map list and starts CheckStand; ServantDestory unregisters it and stops that task. CheckStand
 * and ServentStart share progress, and each new start resets it.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using DG.Tweening;
public class Servant_JiGuan : MonoBehaviour
{
    /// <summary>
    /// Servant id passed to SkillServantManager.GetServant when progress completes.
    /// </summary>
    public string CreateId;
    /// <summary>
    /// Parallel to fxPoses: each name is spawned at the pose with the same index, so fxPoses needs
    /// at least as many entries.
    /// </summary>
    public string[] fxNames;
    public Transform[] fxPoses;
    public string onStageFx;
    public Transform onStagePos;
    public string onComplateFx;
    public Transform onComplatePos;
    public string onComplateFx2;
    public Transform onComplatePos2;

    SkillServant servant;

    List<Stage> list;
    Stage stage;
    /// <summary>
    /// Built once in Awake and reused on every start; entry i is shown once progress exceeds i *
    /// 0.2.
    /// </summary>
    List<FightEffect> effects = new List<FightEffect>();
    FightEffect onStageEf;
    CzfCoroutine task;
    float progress;
    /// <summary>
    /// Looping stand sound created by CheckStand, kept here so ServantDestory can destroy it.
    /// </summary>
    GameObject standSoundGo;

    void Awake()
    {
        servant = GetComponent<SkillServant>();
        stage = GetComponent<Stage>();
        // Removing before adding leaves exactly one subscription per handler.
        servant.OnMyStart -= ServentStart;
        servant.OnMyStart += ServentStart;
        servant.OnMyDestroy -= ServantDestory;
        servant.OnMyDestroy += ServantDestory;
        // Effects are only pre-built when an EffectManager exists; each is spawned at its pose,
        // given that pose as parent transform, and hidden until progress reaches it.
        if (EffectManager.current != null)
        {
            for(int i = 0; i < fxNames.Length; i++)
            {
                var effect = EffectManager.current.CreateEffect(fxNames[i], fxPoses[i].position, fxPoses[i].rotation, fxPoses[i], true);
                effect.gameObject.SetActive(false);
                effects.Add(effect);
            }
            onStageEf = EffectManager.current.CreateEffect(onStageFx, onStagePos.position, onStagePos.rotation, onStagePos, true);
            onStageEf.gameObject.SetActive(false);
        }
    }

    void ServentStart(SkillCreated sc)
    {
        progress = 0;
        for (int i = 0; i < effects.Count; i++)
        {
            if (effects[i].gameObject.activeSelf)
            {
                effects[i].gameObject.SetActive(false);
            }
        }
        // Marks the servant as a stage (type 2).
        servant.type = 2;
        string floorName;
        // The servant's own team decides which map list the stage joins and which floor layer the
        // object uses.
        if (servant.GetTeam() == FightController.current.teamL)
        {
            list = FightMap.current.leftUps;
            floorName = "LeftFloor";
        }
        else
        {
            list = FightMap.current.rightUps;
            floorName = "RightFloor";
        }
        TrasformTool.SetLayer(transform, floorName);
        // Registered so the map can find this stage; ServantDestory removes it again.
        list.Add(stage);
        // Task handle kept so ServantDestory can stop the polling loop.
        task = MonoBehaviourTool.StartCzfTask(this, CheckStand());
        ZSoundTool.instance.PlaySound("jiguan_start", ZSoundTool.SoundType.fight);
    }

    void ServantDestory(SkillCreated sc, RoleController fromRole)
    {
        list.Remove(stage);
        MonoBehaviourTool.StopCzfTask(this, task);
        if (standSoundGo != null)
        {
            Destroy(standSoundGo);
            standSoundGo = null;
        }
    }

    IEnumerator CheckStand()
    {
        if (standSoundGo != null)
        {
            Destroy(standSoundGo);
        }
        var standSound = ZSoundTool.instance.CreateSoundLoopFight("jiguan_stand");
        standSoundGo = standSound.gameObject;
        standSound.transform.SetParent(transform);
        standSound.Stop();
        // Number of fixed ticks between checks; both the wait and the progress step scale with it.
        float s = 20;
        while (true)
        {
            for (int i = 0; i < s; i++)
            {
                yield return CzfFixedUpdateManager.wait;
            }
            if (stage.standRoles != null && stage.standRoles.Count > 0)
            {
                // Fills at 0.2 per second of fixed time: with deltaTime 0.02 one check adds 0.2 *
                // 0.02 * 20 = 0.08, so an occupied stage completes in about 5 seconds.
                progress += 0.2f * CzfFixedUpdateManager.deltaTime * s;
                if (!onStageEf.gameObject.activeSelf)
                {
                    onStageEf.gameObject.SetActive(true);
                    onStageEf.MyStart();
                }
                if (!standSound.isPlaying)
                {
                    standSound.Play();
                }
            }
            else
            {
                // Drains at half the fill rate, 0.04 per check at deltaTime 0.02, so a full bar
                // empties in about 10 seconds.
                progress -= 0.1f * CzfFixedUpdateManager.deltaTime * s;
                if (onStageEf.gameObject.activeSelf)
                {
                    onStageEf.gameObject.SetActive(false);
                }
                if (standSound.isPlaying)
                {
                    standSound.Stop();
                }
            }
            progress = progress.Clamp01();
            // Completion: both effects are parented to the fight root so they outlive this object.
            // After another 20 ticks the new servant is created for this team's role with the same
            // charge and skill id, and this one destroys itself.
            if(progress >= 1)
            {
                EffectManager.current.CreateEffect(onComplateFx, onComplatePos.position, onComplatePos.rotation, FightController.current.transform, true);
                EffectManager.current.CreateEffect(onComplateFx2, onComplatePos2.position, onComplatePos2.rotation, FightController.current.transform, true);
                ZSoundTool.instance.PlaySound("jiguan_start", ZSoundTool.SoundType.fight);
                for (int i = 0; i < s; i++)
                {
                    yield return CzfFixedUpdateManager.wait;
                }
                SkillServantManager.current.GetServant(CreateId, Vector2.zero, servant.GetTeam().GetRole(), servant.charge, servant.skillId);
                servant.MyDestroy(servant.owner);
                yield break;
            }
            // Thresholds are 0, 0.2, 0.4 and so on: at progress 0.5, effects 0, 1 and 2 are shown
            // and the rest hidden; effect 0 hides only when progress falls back to 0.
            for(int i = 0; i < effects.Count; i++)
            {
                if(progress > i * 0.2f && !effects[i].gameObject.activeSelf)
                {
                    effects[i].gameObject.SetActive(true);
                    effects[i].MyStart();
                }
                if(progress <= i * 0.2f && effects[i].gameObject.activeSelf)
                {
                    effects[i].gameObject.SetActive(false);
                }
            }
        }
    }
}
