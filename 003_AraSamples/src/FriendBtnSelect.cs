/*
 * Tab button for the friend screen that raises OnClick with itself and switches its look between
 * selected and unselected.
 */
using UnityEngine;
using UnityEngine.UI;

public class FriendBtnSelect : MonoBehaviour {
    public Button btn;
    public Text title;

    public event CzfEvent<FriendBtnSelect> OnClick;

    void Start()
    {
        Load();
    }

    public void Load()
    {
        btn.onClick.RemoveListener(OnClickBtn);
        btn.onClick.AddListener(OnClickBtn);
    }

    /// <summary>
    /// Depends on child order: child 0 is the highlight object and child 1 must carry a Text.
    /// Otherwise GetComponent returns null and the color write throws.
    /// </summary>
    public void Select()
    {
        transform.GetChild(0).gameObject.SetActive(true);
        transform.GetChild(1).gameObject.GetComponent<Text>().color = Color.white;
    }
    public void UnSelect()
    {
        transform.GetChild(0).gameObject.SetActive(false);
        transform.GetChild(1).gameObject.GetComponent<Text>().color = ZMethodTool.HexStringToColor("43aeb8ff");
    }
    void OnClickBtn()
    {
        if (OnClick != null)
        {
            OnClick(this);
        }
    }
}
