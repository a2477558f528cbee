/*
 * Shows one player's name, a row of life hearts and a set of countdown widgets keyed by name. Load
 * creates maxDeathCount heart slots from the game config and lights those not yet used up by the
 * role's deaths. SetLife lights the first life slots and darkens the rest. ShowTopMarge creates a
 * TopMargeTemp the first time a name appears, updates its value, and destroys it once currentValue
 * reaches maxValue.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PlayerTemp01 : MonoBehaviour {
    public LifeBlueTemp lifeTemp;
    public TopMargeTemp margeTemp;
    public Transform lifeTempParent;
    public Transform margePos;
    public Text playerNickName;
    [System.NonSerialized]
    public int id;
    List<LifeBlueTemp> list = new List<LifeBlueTemp>();
    /// <summary>
    /// Live countdown widgets by name; cleared together with their objects in Load.
    /// </summary>
    Dictionary<string, TopMargeTemp> margeList = new Dictionary<string, TopMargeTemp>();
    public void Load(RoleController role)
    {
        id = role.id;
        int deathCount = HashtableTool.GetVal<int>(GamePara.gameConfig, "maxDeathCount");
        playerNickName.text = role.accountName;
        margeList.Clear();
        TrasformTool.ClearChildren(margePos);
        TrasformTool.ClearChildren(lifeTempParent);
        list.Clear();
        for (int i = 0; i < deathCount; i++)
        {
            LifeBlueTemp lblue = Instantiate(lifeTemp);
            lblue.transform.SetParent(lifeTempParent, false);
            list.Add(lblue);
        }    
        // Example: maxDeathCount 3 with one death gives life 2, lighting slots 0 and 1.
        SetLife(deathCount - role.formationData.deathCount,false);
    }

    public void SetLife(int life , bool showEffect = true)
    {
        for (int i = 0; i < list.Count; i++)
        {
            if (life>i)
            {
                list[i].blueHeart.gameObject.SetActive(true);
            }
            else
            {
                if (list[i].blueHeart.gameObject.activeSelf)
                {
                    list[i].blueHeart.gameObject.SetActive(false);
                }
            }
        }
    }

    public void ShowTopMarge(string margeName, float currentValue, float maxValue)
    {
        TopMargeTemp tmTemp;
        // Reaching the max removes that name's widget; a name with no widget is ignored.
        if (currentValue >= maxValue)
        {
            if (margeList.TryGetValue(margeName, out tmTemp))
            {
                margeList.Remove(margeName);
                Destroy(tmTemp.gameObject);
            }
            return;
        }
        if (!margeList.TryGetValue(margeName, out tmTemp))
        {
            tmTemp = Instantiate(margeTemp);
            tmTemp.transform.SetParent(margePos, false);
            tmTemp.Load(margeName);
            margeList.Add(margeName, tmTemp);
        }
        tmTemp.SetCD(currentValue);
    }
}
