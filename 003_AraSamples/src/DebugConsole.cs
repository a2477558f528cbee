/*
 * An on-screen log viewer. Every Unity log message is appended to a Text inside a scroll view, and
 * errors appear in red with their stack trace. The open button can be dragged around the screen;
 * tapping it shows the panel and hides the button. The close button reverses that, and clear
 * empties the text.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// 使用debug页面
/// </summary>
public class DebugConsole : MonoBehaviour
{
    public ScrollRect scrollRect;
    public Button openBtn;
    public Button closeBtn;
    public Button clearBtn;
    public Camera myCamera;
    [System.NonSerialized]
    public Canvas canvas;
    [System.NonSerialized]
    public RectTransform rectTrans;
    [System.NonSerialized]
    public Text label;

    void Awake()
    {
        rectTrans = GetComponent<RectTransform>();
        canvas = GetComponent<Canvas>();
        label = scrollRect.content.GetComponent<Text>();

        // An EventTrigger drag entry lets the open button follow the pointer, while onClick still
        // handles taps.
        EventTrigger w = openBtn.gameObject.AddComponent<EventTrigger>();
        EventTrigger.Entry mclickTrigger = new EventTrigger.Entry();
        mclickTrigger.callback.AddListener(ButtonDrag);
        mclickTrigger.eventID = EventTriggerType.Drag;
        w.triggers.Add(mclickTrigger);

        openBtn.onClick.AddListener(OpenConsole);
        closeBtn.onClick.AddListener(CloseConsole);
        clearBtn.onClick.AddListener(ClearLog);
        Application.logMessageReceived += MyLog;
        openBtn.gameObject.SetActive(true);
    }

    void OnDestroy()
    {
        Application.logMessageReceived -= MyLog;
    }

    void MyLog(string str1, string str2, LogType type)
    {
        string res;
        if (type == LogType.Error)
        {
            // Rich-text colour tag. Only LogType.Error adds str2, the stack trace; warnings,
            // exceptions and asserts show just the message.
            res = "<color=red>" + str1 + "\n" + str2 + "</color>\n\n";

        }
        else
        {
            res = str1 + "\n\n";
        }
        label.text += res;

        // Once the text passes 10000 characters it is wiped completely, not trimmed, so the Text
        // never holds much more than that.
        if (label.text.Length > 10000)
        {
            ClearLog();
        }
    }

    void ClearLog()
    {
        label.text = string.Empty;
    }

    void ButtonDrag(BaseEventData _data)
    {
        PointerEventData data = _data as PointerEventData;
        Vector3 _pointerPos;
        // Projects the pointer's screen position onto the plane of the console's rectangle through
        // myCamera. The button moves only if the projection succeeds.
        var isPick = RectTransformUtility.ScreenPointToWorldPointInRectangle(rectTrans, data.position, myCamera, out _pointerPos);
        if (isPick)
        {
            openBtn.transform.position = _pointerPos;
        }
    }

    void OpenConsole()
    {
        scrollRect.gameObject.SetActive(true);
        openBtn.gameObject.SetActive(false);
    }

    void CloseConsole()
    {
        scrollRect.gameObject.SetActive(false);
        openBtn.gameObject.SetActive(true);
    }
}
