/*
 * Fills a skill slot from GamePara.skillTemplate and ZUserData. Load resolves the skill's model id
 * and shows the model's icon, cost and the user's level for that model. LoadMargeSkillInfo then
 * decides whether the combination part appears. It needs skillId to differ from modelId and the
 * user to hold a record for skillId; that part shows its own level, icon, quality frame and cost.
 * In every other case HideMarge turns off the combination widgets and costBg.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class UseSkillTemp : MonoBehaviour {


    //主光环
    public Image skillMainIcon;
    //组合光环
    public Image skillMargeIcon;

    //主框
    public Image skillFrame;
    //组合框
    public Image skillMargeFrame;

    //主页面费用背景
    public Image costBg;

    //主光环ui
    public Text skillMainLevel;
    //组合光环ui
    public Text skillMargeLevel;

    //消耗胆量
    public Text mainSkillCost;
    //组合消耗
    public Text margeSkillCost;

    //选择的组合光环下标
    [System.NonSerialized]
    public int selectSkillId;

    [System.NonSerialized]
    public int skillId;
    [System.NonSerialized]
    public int modelId;

    public void Load(int skillId)
    {
        this.skillId = skillId;
        Hashtable skillMainTemp = GamePara.skillTemplate[skillId];
        // The skill's template names a model, and the icon, cost and main level all come from that
        // model id rather than from skillId; 0 is the default passed for a missing field.
        modelId = HashtableTool.GetVal<int>(skillMainTemp,"modelid",0);
        Hashtable skillMainTempModel = GamePara.skillTemplate[modelId];
        string mainIcon = HashtableTool.GetVal<string>(skillMainTempModel,"icon", null);
        int skillMainCost = HashtableTool.GetVal<int>(skillMainTempModel, "cost",0);
        mainSkillCost.text = skillMainCost.ToString();
        skillMainIcon.sprite = ZResTool.instance.GetSprite(ZResTool.AtlasType.skill, mainIcon);
        Hashtable userMainInfo = ZUserData.instance.GetUserMargeInfo(modelId);
        // With no user record for the model, the level reads Lv.0.
        if(userMainInfo == null)
        {
            skillMainLevel.text = "Lv.0";
        }
        else
        {
            skillMainLevel.text = "Lv." + HashtableTool.GetVal<int>(userMainInfo,"skilllv",0);             
        }

        LoadMargeSkillInfo(skillId, modelId);
    }

    private void LoadMargeSkillInfo(int skillId,int modelId)
    {
        // A skill whose model is itself has no combination part.
        if (skillId != modelId)
        {
            var userMargeInfo = ZUserData.instance.GetUserMargeInfo(skillId);
            if (userMargeInfo != null)
            {
                ShowMarge();
                var skillMargeInfo = GamePara.GetSkillConfig(skillId);
                skillMargeLevel.text = "Lv." + HashtableTool.GetVal<int>(userMargeInfo, "skilllv",0);
                skillMargeIcon.sprite = ZResTool.instance.GetSprite(ZResTool.AtlasType.skill, HashtableTool.GetVal<string>(skillMargeInfo,"icon", null));
                var margequality = HashtableTool.GetVal<int>(skillMargeInfo, "quality", 0);
                // The frame sprite name is "_" plus the quality number, so quality 3 gives "_3".
                skillMargeFrame.sprite = ZResTool.instance.GetSprite(ZResTool.AtlasType.SkillQualityUI,"_"+ margequality);
                margeSkillCost.text = HashtableTool.GetVal<int>(skillMargeInfo, "cost", 0).ToString();
            }
            else
            {
                HideMarge();
            }
            
        }
        else
        {
            HideMarge();
        }

    }

    /// <summary>
    /// costBg is switched together with the combination widgets, in both ShowMarge and HideMarge.
    /// </summary>
    private void ShowMarge()
    {
        skillMargeLevel.gameObject.SetActive(true);
        skillMargeIcon.gameObject.SetActive(true);
        skillMargeFrame.gameObject.SetActive(true);
        //主页面费用背景
        costBg.gameObject.SetActive(true);
    }

    private void HideMarge()
    {
        skillMargeLevel.gameObject.SetActive(false);
        skillMargeIcon.gameObject.SetActive(false);
        skillMargeFrame.gameObject.SetActive(false);
        //主页面费用背景
        costBg.gameObject.SetActive(false);
    }
}
