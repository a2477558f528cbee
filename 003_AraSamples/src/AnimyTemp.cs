/*
 * Fills one opponent row of the match result screen from that player's Hashtable: the name cut to
 * six characters, kill, death and damage counts, a KDA badge picked by the mvp flag, and a hero
 * portrait. Load builds the portrait, subscribes to its click and selects it at once. That
 * selection reads the player's comma-separated skill ids from the game-over formations table into
 * the margeTakes slots. Load must run before any click, because the handler reads the
 * usedRoleConfig and userId that Load sets.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AnimyTemp : MonoBehaviour
{
    public MvpTemp mvpTemp;
    public PointTemp pointTemp;
    public HeroHeadTemp heroHeadTemp;

    /*头像*/
    public Image animyHead;
    /*段位*/
    public Image animyRank;
    public Text animyName;
    public Text kills;
    public Text dies;
    public Text outPuts;
    /*英雄头像位置*/
    public Transform heroHeadPos;
    /*KDA分位置*/
    public Transform pointPos;
    /*合体技能容器*/
    public List<UserTakeMarge> margeTakes = new List<UserTakeMarge>();




    /// <summary>
    /// The Hashtable given to Load, kept so the click handler can compare roleId and read roleLv.
    /// </summary>
    private Hashtable usedRoleConfig;
    private List<HeroHeadTemp> heads = new List<HeroHeadTemp>();
    private HeroHeadTemp currentHeadTemp;
    /// <summary>
    /// Key for this player's entry in the game-over formations table.
    /// </summary>
    private int userId;


    /// <summary>
    /// 加载
    /// </summary>
    /// <param name="userData">参加战斗用户的数据</param>
    public void Load(Hashtable userData)
    {
        userId = userData.GetVal("userid", 0);

        string name = userData.GetVal("name", null);
        // Long names are cut, e.g. "abcde fgh" becomes "abcde " and, after TrimEnd, "abcde…", so
        // no space sits before the ellipsis.
        if (name.Length > 6)
        {
            name = name.Substring(0, 6).TrimEnd();
            animyName.text = name + "…";
        }
        else
        {
            animyName.text = name;
        }

        kills.text = userData.GetVal("kill", 0).ToString();
        dies.text = userData.GetVal("death", 0).ToString();
        outPuts.text = userData.GetVal("damage", 0).ToString();

        // Cleared first so a reloaded row keeps a single KDA badge.
        pointPos.ClearChildren();

        int mvp = userData.GetVal("mvp", 0);
        // Only 1 shows the MVP badge; every other value shows the plain one, both with a
        // one-decimal KDA.
        if (mvp == 1)
        {
            MvpTemp mTemp = Instantiate(mvpTemp);
            mTemp.transform.SetParent(pointPos, false);
            mTemp.gameObject.SetActive(true);

            float mKDA = userData.GetVal("KDA", 0f);
            mTemp.Load(mKDA);
        }
        else
        {
            PointTemp pTemp = Instantiate(pointTemp);
            pTemp.transform.SetParent(pointPos, false);
            pTemp.gameObject.SetActive(true);

            float pKDA = userData.GetVal("KDA", 0f);
            pTemp.Load(pKDA);
        }

        //英雄头像加载
        usedRoleConfig = userData;
        HeroHeadTemp headTemp = Instantiate(heroHeadTemp);
        headTemp.transform.SetParent(heroHeadPos, false);

        int roleId = usedRoleConfig.GetVal("roleId", 0);
        int roleLv = usedRoleConfig.GetVal("roleLv", 0);
        headTemp.Load(roleId, roleLv);

        heads.Add(headTemp);

        // Removing before adding keeps a single subscription.
        headTemp.OnClick -= OnClickHeroHeadBtn;
        headTemp.OnClick += OnClickHeroHeadBtn;

        // Selecting now fills the skill slots without a click.
        OnClickHeroHeadBtn(heads[0]);

        animyHead.sprite = ZResTool.instance.GetSprite(ZResTool.AtlasType.NewHead02, heads[0].roleId.ToString());
    }
    private void OnClickHeroHeadBtn(HeroHeadTemp heroHeadTemp)
    {
        if (currentHeadTemp != null)
        {
            currentHeadTemp.UnSelected();
        }
        currentHeadTemp = heroHeadTemp;
        currentHeadTemp.Selected();
        // The skill slots refresh only when the clicked portrait's role is the one loaded.
        if (heroHeadTemp.roleId == usedRoleConfig.GetVal("roleId", 0))
        {
            Hashtable gameOverData = ZUserData.instance.GetGameOverData();
            Hashtable formations = gameOverData.GetVal<Hashtable>("formations");
            Hashtable userData = formations.GetVal<Hashtable>(userId);
            string skills = userData.GetVal<string>("skills");
            int roletLv = usedRoleConfig.GetVal("roleLv", 0);

            // E.g. "101,205" gives [101, 205], loaded into margeTakes[0] and margeTakes[1];
            // margeTakes needs at least one slot per id.
            int[] martgeskills = skills.Split<int>(',');
            for (int i = 0; i < martgeskills.Length; i++)
            {
                margeTakes[i].Load(martgeskills[i], roletLv);
            }
        }
    }
    public void NameColor(string rGBA)//设置名称颜色
    {
        animyName.color = ZMethodTool.HexStringToColor(rGBA);
    }
}
