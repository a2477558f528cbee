/*
 * Shows what a shop purchase gave. Load clears its three containers and adds one MaterialTemp for
 * each of the counts tu, huo, shui and feng that is above zero. It also adds one MargeTemplate per
 * id in the green, blue and purple lists, passing each id to ZResTool.AddSkillId. With all three
 * lists empty the materials go to allPos; otherwise they go to metirialParent beside the
 * margeParent items. The tip text depends on which lists hold ids, and the button hides the dialog
 * and calls ShopWidget's Infi and ShowBuyBtn.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BoughtDialog : MonoBehaviour
{
    public Button dialogBtn;
    public Transform dialog;
    public MargeTemplate margeTemp;
    public MaterialTemp materialTemp;
    public Transform margeParent;
    public Transform metirialParent;
    public Transform allPos;
    public Text tip;
    public void Load(Hashtable config)
    {
        // The dialog is only hidden on close and then reused, so the old items must go before new
        // ones are added.
        margeParent.ClearChildren();
        metirialParent.ClearChildren();
        allPos.ClearChildren();

        List<int> greens = config.GetValList<int>("green");
        List<int> blues = config.GetValList<int>("blue");
        List<int> purples = config.GetValList<int>("purple");

        int tu = config.GetVal<int>("tu");
        int huo = config.GetVal<int>("huo");
        int shui = config.GetVal<int>("shui");
        int feng = config.GetVal<int>("feng");

        // E.g. tu = 3 with no ids spawns one material in allPos; the same count with green = [12]
        // puts it in metirialParent instead.
        if (greens.Count == 0 && blues.Count == 0 && purples.Count == 0)
        {
            if (tu > 0)
            {
                MaterialTemp tuM = Instantiate(materialTemp);
                tuM.transform.SetParent(allPos, false);
                tuM.Load("tu", tu);
            }
            if (huo > 0)
            {
                MaterialTemp huoM = Instantiate(materialTemp);
                huoM.transform.SetParent(allPos, false);
                huoM.Load("huo", huo);
            }
            if (shui > 0)
            {
                MaterialTemp shuiM = Instantiate(materialTemp);
                shuiM.transform.SetParent(allPos, false);
                shuiM.Load("shui", shui);
            }
            if (feng > 0)
            {
                MaterialTemp fengM = Instantiate(materialTemp);
                fengM.transform.SetParent(allPos, false);
                fengM.Load("feng", feng);
            }
        }
        else
        {
            if (tu > 0)
            {
                MaterialTemp tuM = Instantiate(materialTemp);
                tuM.transform.SetParent(metirialParent, false);
                tuM.Load("tu", tu);
            }
            if (huo > 0)
            {
                MaterialTemp huoM = Instantiate(materialTemp);
                huoM.transform.SetParent(metirialParent, false);
                huoM.Load("huo", huo);
            }
            if (shui > 0)
            {
                MaterialTemp shuiM = Instantiate(materialTemp);
                shuiM.transform.SetParent(metirialParent, false);
                shuiM.Load("shui", shui);
            }
            if (feng > 0)
            {
                MaterialTemp fengM = Instantiate(materialTemp);
                fengM.transform.SetParent(metirialParent, false);
                fengM.Load("feng", feng);
            }
        }



        // Lists are handled green, then blue, then purple, so items appear in that order under
        // margeParent; each is loaded with the second argument 1.
        if (greens.Count > 0)
        {
            for (int i = 0; i < greens.Count; i++)
            {
                MargeTemplate mTemp = Instantiate(margeTemp);
                mTemp.transform.SetParent(margeParent, false);
                mTemp.Load(greens[i], 1);
                ZResTool.instance.AddSkillId(greens[i]);
            }
        }
        if (blues.Count > 0)
        {
            for (int i = 0; i < blues.Count; i++)
            {
                MargeTemplate mTemp = Instantiate(margeTemp);
                mTemp.transform.SetParent(margeParent, false);
                mTemp.Load(blues[i], 1);
                ZResTool.instance.AddSkillId(blues[i]);
            }
        }
        if (purples.Count > 0)
        {
            for (int i = 0; i < purples.Count; i++)
            {
                MargeTemplate mTemp = Instantiate(margeTemp);
                mTemp.transform.SetParent(margeParent, false);
                mTemp.Load(purples[i], 1);
                ZResTool.instance.AddSkillId(purples[i]);
            }
        }

        // Any purple id picks the first text; no ids at all (materials only) picks the second;
        // green or blue without purple picks the third.
        if (purples.Count > 0)
        {
            tip.text = "哇！传说中的欧皇耶！";
        }
        else if (greens.Count == 0 && blues.Count == 0 && purples.Count == 0)
        {
            tip.text = "哎呦，运气不错呦！";
        }
        else
        {
            tip.text = "哇，运气爆棚！！";
        }

        // Removing first keeps one CloseDialog listener across repeated loads.
        dialogBtn.onClick.RemoveListener(CloseDialog);
        dialogBtn.onClick.AddListener(CloseDialog);
    }

    /// <summary>
    /// Hides rather than destroys, so the next Load reuses this object.
    /// </summary>
    void CloseDialog()
    {
        transform.gameObject.SetActive(false);
        ZWidget<ShopWidget>.instance.Infi();
        ZWidget<ShopWidget>.instance.ShowBuyBtn();
    }

}
