/*
 * Spawns energy orbs in waves at random points inside a rectangle the size of its BoxCollider2D,
 * reading counts, timing, speed, lifetime and energy per colour from the game config. The wave
 * timer runs only while auto creation is on. It resets while any spawned orb is alive, so a new
 * wave starts waveTime after the last orb is gone. Inside a wave, each orb waits a random delay
 * before it appears. CreateEnergyBall spawns one orb on demand with its own timings.
 */
using System.Collections;
using UnityEngine;

public class EnergyBallCreater : MonoBehaviour
{
    public static EnergyBallCreater current;
    BoxCollider2D bc;
    float waveTime = 0;
    int max = 0;
    int min = 0;
    float speed = 0;
    float liveTime = 0;

    int num = 0;

    int live = 0;

    
    /// <summary>
    /// The prefab ids are weighted by repetition. With a uniform index over 0–6, the first id is
    /// picked 4/7 of the time, the second 2/7 and the third 1/7.
    /// </summary>
    string[] ids = new string[] { "YP_10000","YP_10000","YP_10000","YP_10000","YP_10001", "YP_10001", "YP_10002" };


    /// <summary>
    /// The energy values per tier, indexed 0, 1 and 2 to match the three id groups.
    /// </summary>
    int[] energynum = new int[3];
    void Awake()
    {
        // The last instance to Awake becomes the one reached through current.
        current = this;
    }
    public void MyStart()
    {
        max = GamePara.gameConfig.GetVal<int>("energyBallMaxCount", 0);
        waveTime = GamePara.gameConfig.GetVal<float>("energyBallCreatTime", 0f);
        min = GamePara.gameConfig.GetVal<int>("energyBallMinCount", 0);
        speed = GamePara.gameConfig.GetVal<float>("energyBallSpeed", 0f);
        energynum[0] = GamePara.gameConfig.GetVal<int>("energyBallBlue", 0);
        energynum[1] = GamePara.gameConfig.GetVal<int>("energyBallPurple", 0);
        energynum[2] = GamePara.gameConfig.GetVal<int>("energyBallPink", 0);
        liveTime = GamePara.gameConfig.GetVal<float>("energyBallLiveTime", 0f);

        bc = GetComponent<BoxCollider2D>();
        MonoBehaviourTool.StartCzfTask(this, MyTask());


    }

    IEnumerator MyTask()
    {
        // These are the half extents of the collider. The spawn rectangle is centred on the
        // transform position and ignores the collider's offset and scale.
        float x = bc.size.x / 2;
        float y = bc.size.y / 2;
        float timeNow = 0;
        int member=0;
       
        while (true)
        {
            yield return CzfFixedUpdateManager.wait;
            // While auto creation is off, the loop keeps waiting without advancing the wave timer.
            if(!GamePara.AUTO_CREATOR_ENERGYBALL)
            {
                continue;
            }
            timeNow += CzfFixedUpdateManager.deltaTime;

            // Any live orb keeps the timer at zero, so waves never overlap.
            if (live > 0)
            {
                timeNow = 0;
            }
            // timeNow is reset when the wave starts, so each trigger runs a single wave.
            if(timeNow >= waveTime)
            {
                timeNow = 0;
                int count = FightController.Rand(min, max + 1);
                float creatTime = 0;
                for (int i = 0; i < count; i++)
                {
                    int index = FightController.Rand(0, 7);

                    Vector2 randomPos = new Vector2(FightController.Rand(-x+transform.position.x,x+transform.position.x)
                        , FightController.Rand(-y + transform.position.y, y + transform.position.y));

                    float timeVal = FightController.Rand(0.7f, 2.3f);
                    // The delay before each orb advances only while auto creation is on, so
                    // turning it off pauses a wave in progress.
                    while(creatTime < timeVal)
                    {
                        yield return CzfFixedUpdateManager.wait;
                        if(GamePara.AUTO_CREATOR_ENERGYBALL)
                        {
                            creatTime += CzfFixedUpdateManager.deltaTime;
                        }
                    }
                    string name = "EnergyBall_" + num;

                    SkillServant servant = SkillServantManager.current.GetServantTeam(ids[index], randomPos,null, 0,0, name);

                    // The orb is mirrored on X to face the same way as the player's team side.
                    if (!FightController.current.roleController.team.left)
                    {
                        servant.transform.localScale = servant.transform.localScale.SetX(-1);
                    }
                    else
                    {
                        servant.transform.localScale = servant.transform.localScale.SetX(1);
                    }
                    servant.OnMyDestroy -= MyDestroy;
                    servant.OnMyDestroy += MyDestroy;
                    EnergyBall energyBall = servant.GetComponent<EnergyBall>();
                    // The index is mapped to a tier: 0–3 give 0, 4–5 give 1 and 6 gives 2; for
                    // example, index 5 picks the purple energy value.
                    if(index>=0 && index <= 3)
                    {
                        member = 0;
                    }
                    else if(index >= 4 && index <= 5)
                    {
                        member = 1;
                    }
                    else if(index == 6)
                    {
                        member = 2;
                    }
                    energyBall.SetValue(liveTime, speed, energynum[member],0.4f);
                    num++;

                    creatTime = 0;

                    // Each spawned orb counts as live until its servant reports destruction
                    // through MyDestroy.
                    live++;
                }

            }
        }
    }
    void MyDestroy(SkillCreated SC, RoleController role)
    {
        live--;
    }
    /// <summary>
    /// Orbs made here do not subscribe to MyDestroy, so they never change the live count or block
    /// waves.
    /// </summary>
    public void CreateEnergyBall(Vector2 pos,float cantAtkTime ,float destoryTime,float speed, int energyValue, CzfEvent destoryCallBack,int index = 0)
    {
        // An index outside 0–6 is replaced with a random one, so any value indexes ids safely.
        if(index < 0)
        {
            index = FightController.Rand(0, 7);
        }
        if(index > 6)
        {
            index = FightController.Rand(0, 7);
        }
        // The postfix increment names the orb with the current counter, then advances the counter.
        string name = "EnergyBall_" + num++;

        SkillServant servant = SkillServantManager.current.GetServantTeam(ids[index], pos, null, 0, 0, name);
        float startCZFTime = CzfFixedUpdateManager.time;
        // The handler is declared first so the lambda can refer to itself and unsubscribe after
        // firing once.
        CzfEvent<SkillCreated, RoleController> destoryCB = null;
        destoryCB += (SkillCreated sc, RoleController role) =>
        {
            servant.OnMyDestroy -= destoryCB;
            // The callback fires unless the orb is destroyed more than two fixed steps after
            // destoryTime has elapsed. With destoryTime 5 and deltaTime 0.02, a destroy at 3 s
            // gives -2 < 0.04 and fires. A destroy at 5.1 s gives 0.1 and does not fire.
            if ((CzfFixedUpdateManager.time - startCZFTime - destoryTime) < CzfFixedUpdateManager.deltaTime*2 
                && destoryCallBack != null)
            {
                destoryCallBack();
            }
        };
        servant.OnMyDestroy += destoryCB;

        EnergyBall energyBall = servant.GetComponent<EnergyBall>();
        // cantAtkTime becomes the orb's bornTime, so its collider is enabled only after that
        // delay.
        energyBall.SetValue(destoryTime, speed, energyValue, cantAtkTime);
    }
}
