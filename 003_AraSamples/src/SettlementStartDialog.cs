/*
 * Shows the post-battle result popup from a Hashtable: a win, lose or draw animation and sound,
 * the battle mode label, trophy change, new rank and coin reward. Load fills the UI and starts
 * coroutines that reveal the Spine effect and mode text and unlock the background button after
 * three seconds; clicking it then loads mainScene.
 */
using Spine.Unity;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class SettlementStartDialog : MonoBehaviour {
	public Button bgBtn;//点击背景

	public Transform messageBg;//整个弹窗

	public Image rankImg;//段位

	public Image cupImg;//奖杯

	public Text cupNum2;//增加的

	public Text coinLabel;//金币数

	public Text awardText;//领奖上限

	public Text modelText;//模式文字

	public Text rankText;//段位文字

	public SkeletonGraphic lose;//输的特效

	public SkeletonGraphic win;//赢的特效

	public SkeletonGraphic draw;//平局的特效

	private int coinAdd;//增加的金币

	private int reputation;//增加的奖杯

	private int todayCoin;//现在的金币

	private int nowReputation;//原来的奖杯

	private int time = 3;

	public void Awake() {
		lose.gameObject.SetActive(false);
		win.gameObject.SetActive(false);
		draw.gameObject.SetActive(false);
		modelText.gameObject.SetActive(false);
	}

	public void Load(Hashtable data) {
		gameObject.SetActive(true);
		bgBtn.onClick.RemoveListener(OnClickSelfBtn);
		bgBtn.onClick.AddListener(OnClickSelfBtn);
		messageBg.DOScaleY(1, 0.5f);
		// isWin 1 is a win, 0 a loss, and any other value a draw, which reuses the win sound.
		var isWin = HashtableTool.GetVal<int>(data,"isWin");
		//播放娃娃表情

		if (isWin == 1) {
			//胜利
			ZSoundTool.instance.PlaySound("win", ZSoundTool.SoundType.fight);
			StartCoroutine(PlayWinSpine());
		}
		else if (isWin == 0) {
			//失败
			ZSoundTool.instance.PlaySound("lose", ZSoundTool.SoundType.fight);
			StartCoroutine(PlayLoseSpine());
		}
		else {
			//平局
			ZSoundTool.instance.PlaySound("win", ZSoundTool.SoundType.fight);
			StartCoroutine(PlayDrawSpine());
		}
		StartCoroutine(WaitTimeCanClick());

		var type = HashtableTool.GetVal<string>(data,"type");

		//显示模式
		modelText.font = ZResTool.instance.GetFont("FRADMCN");
		modelText.fontSize = 52;
		if (type == "1Single") {
			modelText.text = "练习场";
			modelText.font = ZResTool.instance.GetFont("PINGFANG BOLD");
			modelText.fontSize = 40;
		}
		else if (type == "1v1") {

			modelText.text = "1V1";
		}
		else if (type == "2v2") {
			modelText.text = "2V2";
		}
		else {
			Debug.LogError("未知战斗类型:" + type);
		}

		var myId = HashtableTool.GetVal<int>(ZUserData.instance.GetUser(),"id",0);
		//获取己方数据
		var users = HashtableTool.GetVal<Hashtable>(data,"users");
		var userInfo = HashtableTool.GetVal<Hashtable>(users, myId);
		var isAi = HashtableTool.GetVal<string>(userInfo, "info");
		// prize is read by keys 0 to 3: coins gained, trophy change, today's coins and current
		// trophies.
		Hashtable val = HashtableTool.GetVal<Hashtable>(data, "prize");
		if (val != null && val.Count != 0) {
			coinAdd = HashtableTool.GetVal<int>(val,0,0);
			reputation = HashtableTool.GetVal<int>(val, 1,0);
			todayCoin = HashtableTool.GetVal<int>(val, 2,0);
			nowReputation = HashtableTool.GetVal<int>(val, 3,0);

			// A positive change gets a plus sign: 5 shows "+5", while -3 and 0 show as they are.
			if (reputation > 0) {
				cupNum2.text = "+" + reputation.ToString();
			}
			else {
				cupNum2.text = reputation.ToString();
			}

			//显示新的段位UI
			rankImg.sprite = ZResTool.instance.GetRankIcon(nowReputation);
			rankImg.SetNativeSize();
			rankText.text = HashtableTool.GetVal<string>(GamePara.GetDuanWeiConfig(nowReputation),"name");

			if (coinAdd != 0) {
				coinLabel.text = coinAdd.ToString();
			}
			else {
				coinLabel.text = "无";
			}

			//取得当前段位
			var config = GamePara.GetDuanWeiConfig(nowReputation);
			var coinDayMax = HashtableTool.GetVal<int>(config, "daymaxcoin");//今天上限

			// Practice mode shows no cap; other modes show, for example, 120 / 500 for today's
			// coins against the rank's daymaxcoin.
			if (type == "1Single") {
				awardText.text = string.Empty;
			}
			else {
				awardText.text = "今日金币上限：" + todayCoin + " / " + coinDayMax;
			}
		}
		else {
			// With no prize data the trophy change reads 0 and the rank shown is the one for 0
			// trophies.
			cupNum2.text = "0";
			var int2 = System.Convert.ToInt32(cupNum2.text);
			rankImg.sprite = ZResTool.instance.GetRankIcon(int2);
			rankText.text =HashtableTool.GetVal<string>(GamePara.GetDuanWeiConfig(int2),"name");
			coinLabel.text = "无";
			awardText.text = string.Empty;

			rankImg.gameObject.SetActive(true);
			rankImg.SetNativeSize();
		}
		ZUserData.instance.FlushUserInfo();
	}

	IEnumerator WaitTimeCanClick() {
		// time starts at 3: after 1 s and 2 s the button is turned off if it is interactable, and
		// after 3 s it is enabled and the loop ends.
		while (time > 0) {
			yield return new WaitForSeconds(1f);
			time--;
			if (time == 0) {
				bgBtn.interactable = true;
			}
			else if (bgBtn.interactable) {
				bgBtn.interactable = false;
			}
		}
	}

	public void OnClickSelfBtn() {
		// Removing the listener first means a later click cannot load the scene again.
		bgBtn.onClick.RemoveListener(OnClickSelfBtn);
		KLaunch.instance.LoadLevel("mainScene");
		//回到游戏主场景

	}

	IEnumerator PlayWinSpine() {
		// All three reveal coroutines share this timing: the effect appears after 0.2 s, the mode
		// text 0.5 s later, and messageBg is scaled to 1 in Y again.
		yield return new WaitForSeconds(0.2f);
		win.gameObject.SetActive(true);
		yield return new WaitForSeconds(0.5f);
		modelText.gameObject.SetActive(true);
		messageBg.DOScaleY(1, 0.5f);
	}

	IEnumerator PlayLoseSpine() {
		yield return new WaitForSeconds(0.2f);
		lose.gameObject.SetActive(true);
		yield return new WaitForSeconds(0.5f);
		modelText.gameObject.SetActive(true);
		messageBg.DOScaleY(1, 0.5f);
	}

	IEnumerator PlayDrawSpine() {
		yield return new WaitForSeconds(0.2f);
		draw.gameObject.SetActive(true);
		yield return new WaitForSeconds(0.5f);
		modelText.gameObject.SetActive(true);
		messageBg.DOScaleY(1, 0.5f);
	}
}
