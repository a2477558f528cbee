/*
 * Friend screen with two toggles, each of which shows or hides its own scroll view. The toggles do
 * nothing until Load has hooked their listeners, because Open only calls the base.
 */
using UnityEngine;
using UnityEngine.UI;

public class FriendSystemWidget : ZWidget<FriendSystemWidget> {
    public NewFriendTemp newFriendTemp;
    public MyFriendTemp myFriendTemp;
    public Button friendBackBtn;
    public Button findBtn;
    public ScrollRect scrollView01;
    public ScrollRect scrollView02;
    public RectTransform pos1;
    public RectTransform pos2;
    public Toggle myFriendTog;
    public Toggle newFriendTog;
    public InputField inputField;

    public override void Open()
    {
        base.Open();
    }

    public void Load()
    {
        // Each toggle drives one list: newFriendTog shows scrollView01 and myFriendTog shows
        // scrollView02, following the isOn value passed in.
        newFriendTog.onValueChanged.RemoveListener(ClickTog1);
        newFriendTog.onValueChanged.AddListener(ClickTog1);
        myFriendTog.onValueChanged.RemoveListener(ClickTog2);
        myFriendTog.onValueChanged.AddListener(ClickTog2);
    }

    public void LoadAllApplyers()
    {
    }
    public void LoadAllFriends()
    {
    }

    void OnClickAdd(NewFriendTemp newFriendTemp)
    {
    }
    void OnClickAccept(NewFriendTemp newFriendTemp)
    {
    }
    void OnClickIgnore(NewFriendTemp newFriendTemp)
    {
    }
    void OnClickDelect(MyFriendTemp myFriendTemp)
    {
    }
    void OnClickFindBtn()
    {
        // An empty input only brings up a notice dialog; any other text ends the method with no
        // further action.
        if (inputField.text == string.Empty)
        {
            ZUITool.instance.DialogOpen("id不能为空");
        }
    }

    void ClickTog1(bool isOn)
    {
        if (isOn)
        {
            scrollView01.gameObject.SetActive(true);
        }
        else
        {
            scrollView01.gameObject.SetActive(false);
        }
    }
    void ClickTog2(bool isOn)
    {
        if (isOn)
        {
            scrollView02.gameObject.SetActive(true);
        }
        else
        {
            scrollView02.gameObject.SetActive(false);
        }
    }

    void OnClickBackBtn()
    {
        // Returns to the main screen through ZUITool, passing true.
        ZUITool.instance.OpenWidget<MainWidge>(true);
    }

    public override void Close()
    {
        base.Close();
    }
}
