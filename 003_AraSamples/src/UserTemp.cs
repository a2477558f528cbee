/*
 * Fills one result-screen row for the local player or a teammate: the full name, kill, death and
 * damage counts, a KDA badge picked by the mvp flag, and one hero portrait. Load replaces any
 * earlier portraits, subscribes to the new one and selects it. That selection loads the player's
 * skill ids from the game-over formations table into margeTakes in order. In SettlementWidget,
 * only the local player's row turns userOutLine on.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class UserTemp : MonoBehaviour
{

    public MvpTemp mvpTemp;
    public PointTemp pointTemp;
    public HeroHeadTemp heroHeadTemp;

    /*玩家的描边*/
    public Transform userOutLine;
    /*头像*/
    public Image userHead;
    public Image captian;
    public Image userRank;
    public Text userName;
    public Text kills;
    public Text dies;
    public Text outPuts;
    /*KDA分位置*/
    public Transform pointPos;
    /*英雄头像位置*/
    public Transform heroHeadPos;
    /*合体技能容器*/
    public List<UserTakeMarge> margeTakes = new List<UserTakeMarge>();



    /// <summary>
    /// Kept from Load so the click handler can check roleId and read roleLv.
    /// </summary>
    private Hashtable usedRoleConfig;
    private List<HeroHeadTemp> heads = new List<HeroHeadTemp>();
    private HeroHeadTemp currentHeadTemp;
    private int userId;

    /// <summary>
    /// 加载
    /// </summary>
    /// <param name="myData">参加战斗用户的数据</param>
    public void Load(Hashtable myData)
    {
        userId = myData.GetVal("userid", 0);

        // Shown in full, unlike the six-character cut on opponent rows.
        userName.text = myData.GetVal("name", null);
        kills.text = myData.GetVal("kill", 0).ToString();
        dies.text = myData.GetVal("death", 0).ToString();
        outPuts.text = myData.GetVal("damage", 0).ToString();

        // Cleared so a reload shows a single KDA badge.
        pointPos.ClearChildren();

        int mvp = myData.GetVal("mvp", 0);
        if (mvp == 1)
        {
            MvpTemp mTemp = Instantiate(mvpTemp);
            mTemp.transform.SetParent(pointPos, false);
            mTemp.gameObject.SetActive(true);

            float mKDA = myData.GetVal("KDA", 0f);
            mTemp.Load(mKDA);
        }
        else
        {
            PointTemp pTemp = Instantiate(pointTemp);
            pTemp.transform.SetParent(pointPos, false);
            pTemp.gameObject.SetActive(true);

            float pKDA = myData.GetVal("KDA", 0f);
            pTemp.Load(pKDA);
        }

        //英雄头像加载
        usedRoleConfig = myData;
        // Old portraits are destroyed before the new one is made; the null check skips any that
        // are already destroyed.
        for (int i = 0; i < heads.Count; i++)
        {
            if (heads[i] != null)
            {
                Destroy(heads[i].gameObject);
            }
        }
        heads.Clear();
        // Reset so the handler below does not call UnSelected on a destroyed portrait.
        currentHeadTemp = null;
        HeroHeadTemp headTemp = Instantiate(heroHeadTemp);
        headTemp.transform.SetParent(heroHeadPos, false);

        int roleId = usedRoleConfig.GetVal("roleId", 0);
        int roleLv = usedRoleConfig.GetVal("roleLv", 0);
        headTemp.Load(roleId, roleLv);

        heads.Add(headTemp);


        headTemp.OnClick -= OnClickHeroHeadBtn;
        headTemp.OnClick += OnClickHeroHeadBtn;

        // Selecting the only portrait now fills the skill slots without a click.
        OnClickHeroHeadBtn(heads[0]);

        userHead.sprite = ZResTool.instance.GetSprite(ZResTool.AtlasType.NewHead02, heads[0].roleId.ToString());
    }
    private void OnClickHeroHeadBtn(HeroHeadTemp heroHeadTemp)
    {
        // Only one portrait shows its frame and background at a time.
        if (currentHeadTemp != null)
        {
            currentHeadTemp.UnSelected();
        }
        currentHeadTemp = heroHeadTemp;
        currentHeadTemp.Selected();
        // The slots refresh only when the clicked role is the one loaded.
        if (heroHeadTemp.roleId == usedRoleConfig.GetVal("roleId", 0))
        {
            Hashtable gameOverData = ZUserData.instance.GetGameOverData();
            Hashtable formations = gameOverData.GetVal<Hashtable>("formations");
            Hashtable userData = formations.GetVal<Hashtable>(userId);
            string skills = userData.GetVal<string>("skills");
            int roletLv = usedRoleConfig.GetVal("roleLv", 0);

            // E.g. "7,8,9" becomes [7, 8, 9], filling margeTakes[0] through margeTakes[2]; there
            // must be one slot per id.
            int[] martgeskills = skills.Split<int>(',');
            for (int i = 0; i < martgeskills.Length; i++)
            {
                margeTakes[i].Load(martgeskills[i], roletLv);
            }
        }
    }
    /// <summary>
    /// Takes an eight-digit hex string, like the ones SettlementWidget passes.
    /// </summary>
    public void NameColor(string rGBA)//设置名称颜色
    {
        userName.color = ZMethodTool.HexStringToColor(rGBA);
    }
}
