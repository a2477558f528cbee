/*
 * A clickable hero portrait that raises OnClickHeroHead with itself as the argument. Select tints
 * the portrait white and UnSelect tints it with a fixed hex color. Clicks are reported only after
 * Load has bound the button.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class HeroHeadBg : MonoBehaviour
{

    public event CzfEvent<HeroHeadBg> OnClickHeroHead;

    public Button heroHeadBgBtn;

    public Image heroHeadImage;

    public HeroHeadBg()
    {

    }

    public void Load()
    {
        // Removing before adding lets Load be called again without stacking duplicate handlers.
        heroHeadBgBtn.onClick.RemoveListener(OnClickHeroHeadBtn);
        heroHeadBgBtn.onClick.AddListener(OnClickHeroHeadBtn);
    }

    public void Select()
    {
        heroHeadImage.color = Color.white;
    }

    public void UnSelect()
    {
        heroHeadImage.color = ZMethodTool.HexStringToColor("525151FF");
    }

    /// <summary>
    /// 点击英雄头像按钮
    /// </summary>
    void OnClickHeroHeadBtn()
    {
        OnClickHeroHead?.Invoke(this);
    }
}
