/*
 * Turns application focus changes into static events: gaining focus raises OnEnterGame, losing it
 * raises OnExitGame, and pausing does nothing.
 */
using UnityEngine;

public class CheckConnect : MonoBehaviour
{
    //检查游戏是否与平台断开连接，进入后台
    public static event CzfEvent OnEnterGame;
    public static event CzfEvent OnExitGame;
    public void OnApplicationPause(bool bln)
    {
    }

    public void OnApplicationFocus(bool bln)
    {
        if (bln)
        {
            // The null check skips raising the event when nothing is subscribed.
            if (OnEnterGame != null)
            {
                OnEnterGame();
            }
        }
        else
        {
            if (OnExitGame != null)
            {
                OnExitGame();
            }
        }

    }
}
