/*
 * Drives the fight's top overlay: a start countdown, one merge button per configured slot, and the
 * aiming reticle for dragging a skill onto the field. Awake hooks the countdown and caches reticle
 * transforms from GameWidget. Load then builds buttons wired to FightController and to the
 * hidden-skill broadcast. Click and drag handlers turn screen positions into FightController calls
 * and toggle zhunXinLoop, zhunXin and cannotAttackEffect to match.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class FightTopUI : MonoBehaviour {

	public static FightTopUI instance;

	public MargeBtn margeBtnTemp;

	[System.NonSerialized]
	public List<MargeBtn> margeBtns = new List<MargeBtn>();

	public Image startImg;

	public RectTransform effectPos;

	private int lastTime = 0;

	private RectTransform zhunXinLoop;

	private RectTransform zhunXin;

	private RectTransform cannotAttackEffect;

	void Awake() {
		instance = this;

		// Removing before adding keeps this handler registered at most once.
		FightController.OnStartCountdown -= OnStartCountdown;
		FightController.OnStartCountdown += OnStartCountdown;

		zhunXinLoop = ZWidget<GameWidget>.instance.zhunXinLoop;
		zhunXin = ZWidget<GameWidget>.instance.zhunXin;
		cannotAttackEffect = ZWidget<GameWidget>.instance.cannotAttackEffect;
	}

	public void Load() {

		//显示合体按钮
		int count = HashtableTool.GetVal<int>(GamePara.gameConfig, "selectMargeCount", 0);
		// The count comes from gameConfig's selectMargeCount and defaults to 0, in which case no
		// buttons are made.
		for (int i = 0; i < count; i++) {
			MargeBtn btn = UnityEngine.Object.Instantiate(margeBtnTemp) as MargeBtn;
			btn.transform.SetParent(transform, false);
			btn.index = i;
			FightController.OnCanCreateMage -= btn.OnProgress;
			FightController.OnCanCreateMage += btn.OnProgress;
			OnUpdateHideSkillIDs += btn.UpdateHideSkillIDs;
			btn.OnClick -= MargeBtnClick;
			btn.OnClick += MargeBtnClick;
			margeBtns.Add(btn);
		}

		// Pushes the last array given to HideSkillUI to the new buttons; before any HideSkillUI
		// call that array is null.
		if (OnUpdateHideSkillIDs != null) {
			OnUpdateHideSkillIDs(hideSkillIDs);
		}
		//隐藏开队动画
		effectPos.gameObject.SetActive(false);

	}

	void OnStartCountdown(float time) {
		// Maps elapsed time to a step: time 0.5 gives ceil(2.5)+1 = 4, time 2.5 gives 2, and from
		// 3 up to just under 4 it gives 1; from time 4 on it is 0 or less and nothing happens.
		var currentTime = Mathf.CeilToInt(3f - time) + 1;
		if (currentTime > 0) {
			// lastTime makes each step fire once even though many calls fall within the same step.
			if (lastTime != currentTime) {
				lastTime = currentTime;
				//剩下0秒时候
				if (currentTime == 1) {
					//开队
					effectPos.gameObject.SetActive(true);
					var ps = effectPos.Find("uiY_kl_fx").GetComponent<ParticleSystem>();
					ps.Play();
					ZSoundTool.instance.PlaySound("kaidui", ZSoundTool.SoundType.ui);
					if (FightController.current.revertImage) {
						ps.transform.Rotate(0, 180, 0);
					}
				}
				else {
					ZSoundTool.instance.PlaySound("CountDown3_1", ZSoundTool.SoundType.ui);

					// Step 4 shows sprite "3", step 3 sprite "2" and step 2 sprite "1" from the
					// FightStart atlas.
					var sprName = (lastTime - 1).ToString();
					var img = startImg;
					img.sprite = ZResTool.instance.GetSprite(ZResTool.AtlasType.FightStart, sprName);
					img.SetNativeSize();
					img.gameObject.SetActive(true);
					img.transform.localScale = Vector3.one * 2;
					img.color = img.color.SetA(0);
					// The image shrinks from scale 2 to 1 over 0.3 s while its color goes from
					// SetA(0) to SetA(1) in parallel, then holds 0.3 s and is hidden.
					Sequence s = DOTween.Sequence();
					s.Append(img.transform.DOScale(1, 0.3f));
					s.Insert(0, img.DOColor(img.color.SetA(1), 0.3f));
					s.AppendInterval(0.3f);
					s.OnComplete(() => {
						img.gameObject.SetActive(false);
					});
				}
			}
		}
	}

	void MargeBtnClick(MargeBtn btn) {
		// A button click places the mage at Vector2.zero; the skill item is used up only if
		// CreateMage succeeds.
		var result = FightController.current.CreateMage(btn.skillId, Vector2.zero, false);
		if (!result) {
			return;
		}
		btn.skillItem.UnUseSkill();
	}

	void StartDraging(MargeBtn btn, Vector2 screenPos) {
		SkillStartDrag(screenPos, btn.skillId);
	}

	private void SkillStartDrag(Vector2 screenPos, int skillId) {
		TrasformTool.ClearChildren(zhunXinLoop);
		if (FightController.current.CheckCanTarget(screenPos)) {
			cannotAttackEffect.gameObject.SetActive(false);
			Vector2 pos = zhunXinLoop.Screen2UILocalPosition(screenPos);
			zhunXinLoop.localPosition = pos;
			zhunXinLoop.gameObject.SetActive(true);

			FightController.current.SetTarget(screenPos, false, skillId);
		}
		else {
			zhunXinLoop.gameObject.SetActive(false);

			cannotAttackEffect.gameObject.SetActive(true);
			Vector2 pos = cannotAttackEffect.Screen2UILocalPosition(screenPos);
			cannotAttackEffect.localPosition = pos;

		}
		ZResTool.instance.CreateFightEffect("ZHUNX01_fx", zhunXinLoop.transform, zhunXinLoop.transform.position, 0, true, "UI");
	}

	void DragSkill(MargeBtn btn, Vector2 screenPos) {
		SkillDrag(screenPos, btn.skillId);
	}

	private void SkillDrag(Vector2 screenPos, int skillId) {
		if (FightController.current.CheckCanTarget(screenPos)) {
			//显示准心
			Vector2 pos = zhunXinLoop.Screen2UILocalPosition(screenPos);
			zhunXinLoop.localPosition = pos;
			zhunXinLoop.gameObject.SetActive(true);

			cannotAttackEffect.gameObject.SetActive(false);

			FightController.current.SetTarget(screenPos, false, skillId);
		}
		else {
			//不能攻击显示光圈
			zhunXinLoop.gameObject.SetActive(false);

			cannotAttackEffect.gameObject.SetActive(true);
			Vector2 pos = cannotAttackEffect.Screen2UILocalPosition(screenPos);
			cannotAttackEffect.localPosition = pos;

			// Unlike the start handler, an invalid position here also clears any target set while
			// the pointer was over a valid spot.
			FightController.current.UnSetTarget();
		}
	}

	void EndDragSkill(MargeBtn btn, Vector2 screenPos) {
		SkillEndDrag(screenPos, btn.skillId);
	}

	private void SkillEndDrag(Vector2 screenPos, int skillId) {
		var result = FightController.current.CreateMage(skillId, screenPos,true);
		cannotAttackEffect.gameObject.SetActive(false);
		zhunXinLoop.gameObject.SetActive(false);

		if (!result) {
			return;
		}
		// Attack is made only when the mage was created and the drop point is targetable; the
		// fixed zhunXin marker is then left at the drop point.
		if (FightController.current != null && FightController.current.CheckCanTarget(screenPos)) {
			FightController.current.Attack(false, screenPos, skillId);
			zhunXin.localPosition = zhunXin.Screen2UILocalPosition(screenPos);
			zhunXinLoop.gameObject.SetActive(false);
			zhunXin.gameObject.SetActive(true);

		}
	}

	void CancelSkill(MargeBtn btn) {
		FightController.current.CreateMage(btn.skillId);
		zhunXinLoop.gameObject.SetActive(false);
		zhunXin.gameObject.SetActive(false);
		FightController.current.UnSetTarget();
	}

	int[] hideSkillIDs;

	CzfEvent<int[]> OnUpdateHideSkillIDs;

	/// <summary>
	/// Kept in the field so buttons created later by Load receive the same array.
	/// </summary>
	public void HideSkillUI(int[] hideSkillIDs) {
		this.hideSkillIDs = hideSkillIDs;
		if (OnUpdateHideSkillIDs != null) {
			OnUpdateHideSkillIDs(this.hideSkillIDs);
		}
	}

	void OnDestroy() {
		FightController.OnStartCountdown -= OnStartCountdown;
		// Assigning null removes every handler on OnCanCreateMage, including each button's
		// OnProgress, not only this object's.
		FightController.OnCanCreateMage = null;
	}
}
