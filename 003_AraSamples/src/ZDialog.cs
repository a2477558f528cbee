/*
 * On Start it plays the open sound and builds a sibling "<name>_mask" object. The mask stretches
 * over the parent and holds an Image in maskColor, a Button that closes the dialog on click, and a
 * Canvas sorted at 10001 with a GraphicRaycaster. The dialog gets its own Canvas at 10002, so it
 * draws and takes clicks above the mask. OnEnable and OnDisable keep the mask's visibility in step
 * with the dialog and play sounds, OnDisable also raises OnHide, and OnDestroy removes the mask.
 */
using UnityEngine;
using UnityEngine.UI;

public class ZDialog : MonoBehaviour
{
    RectTransform parentRect;

    public Color maskColor = Color.clear;

    public event CzfEvent OnHide;

    void Start()
    {
        //设置打开音效
        ZSoundTool.instance.PlaySound("dialog_open", ZSoundTool.SoundType.ui);

        GameObject parent = new GameObject(name + "_mask");
        parentRect = parent.AddComponent<RectTransform>();

        //遮罩
        Image mask = parent.AddComponent<Image>();
        mask.color = maskColor;

        //关闭按钮
        Button button = parent.AddComponent<Button>();
        button.targetGraphic = mask;
        button.onClick.AddListener(OnClick);

        //挂父物体
        parentRect.SetParent(transform.parent, false);
        parentRect.anchorMin = Vector2.zero;
        parentRect.anchorMax = Vector2.one;
        parentRect.anchoredPosition = Vector2.zero;
        parentRect.sizeDelta = Vector2.zero;
        parentRect.pivot = Vector2.one * 0.5f;

        //放到同级前面
        parentRect.SetSiblingIndex(transform.GetSiblingIndex());

        //层数
        Canvas c1 = parent.AddComponent<Canvas>();
        c1.overrideSorting = true;
        c1.sortingOrder = 10001;

        parent.AddComponent<GraphicRaycaster>();
        parent.layer = LayerMask.NameToLayer("UI");


        //层
        Canvas c2 = gameObject.AddComponent<Canvas>();
        c2.overrideSorting = true;
        c2.sortingOrder = 10002;
        gameObject.AddComponent<GraphicRaycaster>();


    }

    void OnClick()
    {
        //退出对话框
        gameObject.SetActive(false);
        parentRect.gameObject.SetActive(false);
    }


    void OnEnable()
    {
        // parentRect is still null on the first enable, which comes before Start, so the open
        // sound is not played twice.
        if (parentRect != null)
        {
            ZSoundTool.instance.PlaySound("dialog_open", ZSoundTool.SoundType.ui);

            parentRect.gameObject.SetActive(true);
        }
    }

    void OnDisable()
    {
        if (parentRect != null)
        {
            ZSoundTool.instance.PlaySound("dialog_close", ZSoundTool.SoundType.ui);

            parentRect.gameObject.SetActive(false);
        }


        // Raised on every disable, including a close from a mask click.
        if (OnHide != null)
        {
            OnHide();
        }
    }

    void OnDestroy()
    {
        if (parentRect != null)
        {
            Destroy(parentRect.gameObject);
        }
    }
}
