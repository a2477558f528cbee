/*
 * One entry of an account list: Load shows the account name in its label, and a pointer click on
 * the entry raises OnClick with this entry; password is only stored here, not displayed.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// 账号列表中的一项
/// </summary>
public class AccountTemp : MonoBehaviour, IPointerClickHandler
{
    public event CzfEvent<AccountTemp> OnClick;
    public Text account;
    public Image tempBg;
    public Image selectTempBg;
    [HideInInspector]
    public string password;

    public void Load(string account)
    {
        this.account.text = account;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (OnClick != null)
        {
            OnClick(this);
        }
    }
}
