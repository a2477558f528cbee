/*
 * One selectable challenge card. Load sets its labels according to type and hooks its button,
 * which raises OnClick with the card so the owner can read its type.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChallengeType : MonoBehaviour {
    public Text activityName;
    public Text coin;
    public Text exe;
    public Text leftTime;
    public Text costLabel;
    public Button btn;
    public int type;

    public event CzfEvent<ChallengeType> OnClick;
    public void Load()
    {
        // Only type 1 shows the activity name and the time left; every other type hides both
        // labels.
        if (type == 1)
        {
            activityName.text = "xxx";
            leftTime.text = "33";
        }
        else
        {
            activityName.gameObject.SetActive(false);
            leftTime.gameObject.SetActive(false);
        }
        btn.onClick.RemoveListener(OnClickBtn);
        btn.onClick.AddListener(OnClickBtn);
    }

    public void OnClickBtn()
    {
        if (OnClick != null) OnClick(this);
    }
}
