/*
 * Resizes a chat bubble in two stages on consecutive frames. The background AutoSize runs first,
 * then the template's own AutoSize.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PlayerChatTemp : MonoBehaviour
{
    public Image ranking;//职业排名
    public Text playerName;//玩家名字

    public Image playerChatHaed;//聊天头
    public Text playerChatMessage;//聊天内容
    public Image playerChatBg;

    public AutoSize tempAutoSize;
    public AutoSize bgAutoSize;

    public IEnumerator BgWaiting()
    {
        // Waiting until end of frame lets the text layout settle before the background is
        // measured.
        yield return new WaitForEndOfFrame();
        bgAutoSize.SetSize();
        // Started from this component, so this object must be active when it runs.
        StartCoroutine(TempWaiting());
    }

    public IEnumerator TempWaiting()
    {
        yield return new WaitForEndOfFrame();
        tempAutoSize.SetSize();
    }
}
