/*
 * Fills a reward row's name and count text; the icon and background images are left unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

public class RewardItem : MonoBehaviour
{
    public Image rewardIcon;
    public Image rewardBg;
    public Text rewardName;
    public Text rewardCount;

    public void Load(string name, int count)
    {
        rewardName.text = name;//名称
        rewardCount.text = count.ToString();//个数
    }
}
