/*
 * Routes the fight camera into a render texture. When a non-guide fight starts, it runs a
 * fixed-step task that slides the map's left and right roots between their start positions and
 * farLeft/farRight. The time value rises to cost, pauses about one second, falls back to zero,
 * pauses again, and repeats until stop is set; steps where showEntra is off change nothing.
 */
using UnityEngine;
using System.Collections;

public class MapChange : MonoBehaviour
{
    public RenderTexture texture;
    public Camera fightCamera;

    public Transform farPos;

    public Transform farLeft;
    public Transform farRight;

    Vector3 leftPos0;
    Vector3 rightPos0;
    FightMap map;
    public bool stop;
    public float time;
    public float cost = 60;
    void Awake()
    {
        fightCamera.targetTexture = texture;

        // Removing the handler before adding it prevents a double subscription; FightStart
        // unsubscribes itself so it runs once.
        FightController.OnFightStart -= FightStart;
        FightController.OnFightStart += FightStart;
    }
    void FightStart()
    {
        FightController.OnFightStart -= FightStart;
        map = FightController.current.fightMap;
        leftPos0 = map.left.position;
        rightPos0 = map.right.position;
        if(FightController.type != "guide")
            CzfFixedUpdateManager.current.StartTask(MyTask(), this);
    }
    void SetCamera(float v)
    {
  
    }
    IEnumerator MyTask()
    {
        int type = 1;
        while (!stop)
        {
            yield return CzfFixedUpdateManager.wait;
            if (!FightController.current.showEntra)
                continue;
            // E.g. with cost 60, time rises each step until it reaches 60, then the direction
            // flips; time may overshoot slightly, but Vector3.Lerp clamps the fraction to 0..1.
            if ((type > 0 && time >= cost) ||
                (type < 0 && time <= 0))
            {
                type = -type;
                //缓冲
                float t = 0;
                while(t <= 1f)
                {
                    yield return CzfFixedUpdateManager.wait;
                    t += CzfFixedUpdateManager.deltaTime;
                }
            }


            time += type * CzfFixedUpdateManager.deltaTime;

            SetCamera(time / cost);

            map.left.position = Vector3.Lerp(leftPos0, farLeft.position, time / cost);
            map.right.position = Vector3.Lerp(rightPos0, farRight.position, time / cost);
        }
    }

}
