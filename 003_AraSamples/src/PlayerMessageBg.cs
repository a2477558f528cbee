/*
 * Three-tab player info popup. Opening activates it, scales the content to full size over 0.3
 * seconds, hooks the tab buttons to SelectedBtn and selects the basic-data tab. SelectedBtn keeps
 * one button selected and shows only that button's window. Closing shrinks the content to half
 * size over 0.1 seconds, deactivates it when the tween ends, and unhooks the tabs. The three list
 * fields are set only by the Get...List callbacks.
 */
using DG.Tweening;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class PlayerMessageBg : MonoBehaviour
{
    public Button btnBack;
    public ButtonTemp basicDataBtn;
    public ButtonTemp heroDataBtn;
    public ButtonTemp fansWallBtn;
    public PlayerMessageWindow playerMessageWindow;
    public HeroMessageWindow heroMessageWindow;
    public FansWallWindow fansWallWindow;
    public Transform playerMessage;

    private ButtonTemp currentPlayerBtn;
    private List<Hashtable> playerMessageList;
    private List<Hashtable> heroMessageList;
    private List<Hashtable> fansWallList;

    public void OpenPlayerMessageBg()
    {
        // Killing a pending close tween stops its completion from deactivating a popup that was
        // just reopened.
        playerMessage.DOKill();
        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);

            // A fresh open grows from zero; an already active popup grows from its current scale.
            playerMessage.localScale = Vector3.zero;
            playerMessage.DOScale(1, 0.3f);
        }
        else
        {
            playerMessage.DOScale(1, 0.3f);
        }

        btnBack.onClick.RemoveListener(ClosePlayerMessageBg);
        btnBack.onClick.AddListener(ClosePlayerMessageBg);

        LoadPlayerMessage();
        // If basic data is already the current tab, SelectedBtn returns at once and the windows
        // stay as they are.
        SelectedBtn(basicDataBtn);
    }

    public void ClosePlayerMessageBg()
    {
        if (gameObject.activeSelf)
        {
            playerMessage.DOScale(0.5f, 0.1f).OnComplete(()=>
            {
                gameObject.SetActive(false);
            });
        }
        

        // LoadPlayerMessage hooks these again on the next open.
        basicDataBtn.OnClick -= SelectedBtn;
        heroDataBtn.OnClick -= SelectedBtn;
        fansWallBtn.OnClick -= SelectedBtn;
        
    }

    public void LoadPlayerMessage()
    {
        // Each pair removes before adding, so a button never holds two subscriptions.
        basicDataBtn.OnClick -= SelectedBtn;
        basicDataBtn.OnClick += SelectedBtn;
        heroDataBtn.OnClick -= SelectedBtn;
        heroDataBtn.OnClick += SelectedBtn;
        fansWallBtn.OnClick -= SelectedBtn;
        fansWallBtn.OnClick += SelectedBtn;
    }
    /// <summary>
    /// An arg1 of 0 stores arg2 as the list, and any other code keeps the old list; an arg2 that is
    /// not a List&lt;Hashtable&gt; throws on the cast.
    /// </summary>
    private void GetPlayerMessageList(int arg1, object arg2)
    {
        if (arg1 == 0)
        {
            playerMessageList = (List<Hashtable>)arg2;
        }
    }
    void LoadPlayerMessageWindow(List<Hashtable> playerMessageList)
    {
        playerMessageWindow.gameObject.SetActive(true);
        heroMessageWindow.gameObject.SetActive(false);
        fansWallWindow.gameObject.SetActive(false);
    }



    public void LoadHeroMessage()
    {
    }
    private void GetHeroMessageList(int arg1, object arg2)
    {
        if (arg1 == 0)
        {
            heroMessageList = (List<Hashtable>)arg2;
        }
    }
    void LoadHeroMessageWindow(List<Hashtable> heroMessageList)
    {
        heroMessageWindow.gameObject.SetActive(true);
        playerMessageWindow.gameObject.SetActive(false);
        fansWallWindow.gameObject.SetActive(false);
    }



    public void LoadFansWall()
    {
    }
    private void GetFansWallList(int arg1, object arg2)
    {
        if (arg1 == 0)
        {
            fansWallList = (List<Hashtable>)arg2;
        }
    }
    void LoadFansWallWindow(List<Hashtable> fansWallList)
    {
        heroMessageWindow.gameObject.SetActive(false);
        playerMessageWindow.gameObject.SetActive(false);
        fansWallWindow.gameObject.SetActive(true);
    }

    /// <summary>
    /// E.g. with hero data current, clicking fans wall unselects hero data, selects fans wall and
    /// leaves only fansWallWindow active.
    /// </summary>
    void SelectedBtn(ButtonTemp btnTemp)
    {
        if (currentPlayerBtn == btnTemp) { return; }
        if (currentPlayerBtn != null)
        {
            currentPlayerBtn.UnSelect();
        }
        currentPlayerBtn = btnTemp;
        btnTemp.Select();
        if (btnTemp == basicDataBtn)
        {
            LoadPlayerMessageWindow(playerMessageList);
        }
        else if (btnTemp == heroDataBtn)
        {
            LoadHeroMessageWindow(heroMessageList);
        }
        else if (btnTemp == fansWallBtn)
        {
            LoadFansWallWindow(fansWallList);
        }
    }


}
