/*
 * Runs the hero list screen. Open calls Load, which fills the coin and gem labels, rebuilds the
 * card list and a separate list of background rows, and wires the three buttons; Close unhooks
 * them. Every frame the background content copies the card content's local position, so the rows
 * scroll with the cards. Tapping a card stores its roleId and opens HeroWidget on panel 0.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HeroListWidget : ZWidget<HeroListWidget>
{
    public HeroListTemp heroListTemp;
    public ScrollRect HeroListPos;
    public Transform heroBg;
    public ScrollRect bgPos;
    public Text coinLabel;
    public Text gemLabel;
    public Button addCoinBtn;
    public Button addGemBtn;
    public Button backBtn;


    [System.NonSerialized]
    public int roleId;

    public override void Open()
    {
        base.Open();
        Load();
    }

    void Update()
    {
        bgPos.content.localPosition = HeroListPos.content.localPosition;
    }

    public void Load()
    {
        var userData = ZUserData.instance.GetUser();
        coinLabel.text = System.Convert.ToString(HashtableTool.GetVal<int>(userData, "coin"));
        gemLabel.text = System.Convert.ToString(HashtableTool.GetVal<int>(userData, "gem"));

        List<Hashtable> roleIdList = ZUserData.instance.GetAllRoles();

        // Both contents are emptied first so repeated Loads don't stack cards or backgrounds.
        TrasformTool.ClearChildren(HeroListPos.content);
        TrasformTool.ClearChildren(bgPos.content);

        for (int i = 0; i < roleIdList.Count; i++)
        {
            // One owned card per role entry, with the entry itself as the card data.
            HeroListTemp createHeroListTemp = Instantiate(heroListTemp);
            int currentRoleId = HashtableTool.GetVal<int>(roleIdList[i], "roleid");
            createHeroListTemp.Load(currentRoleId, roleIdList[i]);
            createHeroListTemp.transform.SetParent(HeroListPos.content, false);
            createHeroListTemp.OnClick -= OnClickHeroListTemp;
            createHeroListTemp.OnClick += OnClickHeroListTemp;
        }

        // Three locked cards always follow, with null data. Their role ids cycle through the list,
        // so with two roles they use entries 0, 1 and 0.
        for (int i = 0; i < 3; i++)
        {
            HeroListTemp createHeroListTemp = Instantiate(heroListTemp);
            int currentRoleId = HashtableTool.GetVal<int>(roleIdList[i % roleIdList.Count], "roleid");
            createHeroListTemp.Load(currentRoleId, null);
            createHeroListTemp.transform.SetParent(HeroListPos.content, false);
            createHeroListTemp.OnClick -= OnClickHeroListTemp;
            createHeroListTemp.OnClick += OnClickHeroListTemp;
        }

        //生成英雄背景
        int bgNum = 0;

        // Equals the rows of three needed for all count + 3 cards, rounded up: 6 roles give 9
        // cards and 3 backgrounds, and 7 roles give 10 cards and 4.
        if (roleIdList.Count % 3 == 0)
        {
            bgNum = roleIdList.Count / 3 + 1;
        }
        else
        {
            bgNum = roleIdList.Count / 3 + 2;
        }

        for (int i = 0; i < bgNum; i++)
        {
            var createbg = Instantiate(heroBg);
            createbg.transform.SetParent(bgPos.content, false);
        }

        // Remove-then-add keeps one listener per button when Load runs again.
        addCoinBtn.onClick.RemoveListener(OnClickAddGoldBtn);
        addCoinBtn.onClick.AddListener(OnClickAddGoldBtn);
        addGemBtn.onClick.RemoveListener(OnClickAddDiamandBtn);
        addGemBtn.onClick.AddListener(OnClickAddDiamandBtn);
        backBtn.onClick.RemoveListener(OnClickBackBtn);
        backBtn.onClick.AddListener(OnClickBackBtn);
    }

    void OnClickHeroListTemp(HeroListTemp heroListTemp)
    {
        // The tapped card's roleId is stored in this widget's public field before HeroWidget
        // opens.
        roleId = heroListTemp.roleId;
        HeroWidget.panel = 0;
        ZUITool.instance.OpenWidget<HeroWidget>(true);
     
    }

    void OnClickBackBtn()
    {
        ZSoundTool.instance.PlaySound("button_click02", ZSoundTool.SoundType.ui);
        ZUITool.instance.OpenWidget<MainWidge>(true);
    }

    void OnClickAddGoldBtn()
    {
        // Both currency buttons only play a sound and open the same fixed dialog message.
        ZSoundTool.instance.PlaySound("dialog_open", ZSoundTool.SoundType.ui);
        ZUITool.instance.DialogOpen("功能未开放");
    }

    void OnClickAddDiamandBtn()
    {
        ZSoundTool.instance.PlaySound("dialog_open", ZSoundTool.SoundType.ui);
        ZUITool.instance.DialogOpen("功能未开放");
    }

    public override void Close()
    {
        base.Close();
        addCoinBtn.onClick.RemoveListener(OnClickAddGoldBtn);
        addGemBtn.onClick.RemoveListener(OnClickAddDiamandBtn);
        backBtn.onClick.RemoveListener(OnClickBackBtn);
    }
}
