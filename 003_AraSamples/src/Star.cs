/*
 * Shows or hides one star icon, either instantly or with a one-second bounce scale; animated calls
 * return the tween and instant ones return null.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Star : MonoBehaviour {
	public Image starIcon;
	public Image starBg;

	//是否显示
	public bool isShow {
		get{ return starIcon.gameObject.activeSelf; }
	}

	//显示此星星
	public Tween ShowStar(bool animation = false) {
		if (!animation) {
			starIcon.gameObject.SetActive(true);
			return null;
		}
		starIcon.gameObject.SetActive(true);
		starIcon.transform.localScale = Vector3.zero;
		return starIcon.transform.DOScale(1, 1).SetEase(Ease.OutBounce);
	}

	public Tween HiddenStar(bool animation = false) {
		if (!animation) {
			starIcon.gameObject.SetActive(false);
			return null;
		}
		// The icon stays active until the shrink completes, so isShow reads true during the
		// animation.
		starIcon.transform.localScale = Vector3.one;
		return starIcon.transform.DOScale(0, 1).SetEase(Ease.InBounce).OnComplete(() => {
			starIcon.gameObject.SetActive(false);
		});
	}
}
