/*
 * Fills one player's row of the post-match score sheet from a Hashtable: name, KDA score to one
 * decimal, kills as "N /", deaths and total damage truncated to an int. Load also creates one
 * clickable head per entry under "roles" and keeps two dictionaries keyed by each head's index,
 * holding that role's comma-separated skill ids and its damage. Selecting a head rebuilds the
 * skill icons under skillPos and shows that role's single damage. Load ends by selecting the first
 * head, so it expects at least one role.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PlayDataTemp : MonoBehaviour {
    public RoleHeadTemp roleHeadTemp;
    public RoleSkillTemp roleSkillTemp;
    public Transform headPos;
    public Transform skillPos;
    public Text playerName;
    public Text playerPoint;
    public Text killCount;
    public Text deathCount;
    public Text sumDamage;
    public Text singleDamage;
    public Button addFriendBtn;
    public Image mvpIcon;
    RoleHeadTemp currentRoleHead;
    /// <summary>
    /// Keyed by head index 0, 1, 2, matching RoleHeadTemp.index; all three collections are cleared
    /// at the start of Load so Add never meets an old key.
    /// </summary>
    Dictionary<int, string> skills = new Dictionary<int, string>();
    List<RoleHeadTemp> roleheads = new List<RoleHeadTemp>();
    Dictionary<int, int> singeDamages = new Dictionary<int, int>();
    public void Load(Hashtable ht)
    {
        TrasformTool.ClearChildren(headPos);
        roleheads.Clear();
        singeDamages.Clear();
        skills.Clear();
        List<Hashtable> list = HashtableTool.GetVal<List<Hashtable>>(ht, "roles");
        playerName.text = HashtableTool.GetVal<string>(ht, "name");
        float point = HashtableTool.GetVal<float>(ht, "KDA");
        playerPoint.text = point.ToString("F1");
        int sumdamage = (int)HashtableTool.GetVal<float>(ht, "damage");
        killCount.text = HashtableTool.GetVal<int>(ht, "kill") + " /";
        deathCount.text = HashtableTool.GetVal<int>(ht, "death").ToString();
        sumDamage.text = sumdamage.ToString();
        int count = 0;
        for (int i = 0; i < list.Count; i++)
        {
            string skill = HashtableTool.GetVal<string>(list[i], "skills");
            RoleHeadTemp rht = Instantiate(roleHeadTemp);
            rht.transform.SetParent(headPos, false);
            int roleid = HashtableTool.GetVal<int>(list[i], "roleId");
            int damage = HashtableTool.GetVal<int>(list[i], "damage");
            rht.Load(roleid);
            rht.index = count;
            // Removing before adding leaves exactly one subscription to OnClickHeahTemp on this
            // head.
            rht.OnClick -= OnClickHeahTemp;
            rht.OnClick += OnClickHeahTemp;
            skills.Add(count, skill);
            singeDamages.Add(count, damage);
            roleheads.Add(rht);
            count += 1;
        }
         
        int mvp = HashtableTool.GetVal<int>(ht, "mvp"); 
        // Without an MVP badge the score sits at y 0 with font size 40; with one it moves down 15
        // and shrinks to 28.
        if (mvp==0)
        {
            mvpIcon.gameObject.SetActive(false);
            playerPoint.rectTransform.anchoredPosition = new Vector3(3, 0, 0);
            playerPoint.fontSize = 40;
        }
        else
        {
            mvpIcon.gameObject.SetActive(true);
            playerPoint.rectTransform.anchoredPosition = new Vector3(3, -15, 0);
            playerPoint.fontSize = 28;
        }
        OnClickHeahTemp(roleheads[0]);
    }

    void OnClickHeahTemp(RoleHeadTemp roleHeadTemp)
    {
        // Clicking the head that is already selected does nothing, so its skill icons are not
        // rebuilt.
        if (currentRoleHead == roleHeadTemp)
        {
            return;
        }
        if (currentRoleHead!=null)
        {
            currentRoleHead.UnSelect();
        }
        
        // Old skill icons are removed before the selected role's icons are created.
        TrasformTool.ClearChildren(skillPos);
        currentRoleHead = roleHeadTemp;
        currentRoleHead.Select();
        int[] ids = ZMethodTool.Split<int>(skills[currentRoleHead.index],',');
        foreach (var item in ids)
        {
            RoleSkillTemp temp =  Instantiate(roleSkillTemp);
            temp.Load(item);
            temp.transform.SetParent(skillPos, false);
        }
        singleDamage.text = singeDamages[currentRoleHead.index].ToString();
    }
}
