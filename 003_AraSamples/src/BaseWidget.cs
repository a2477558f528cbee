/*
 * Rebuilds the owned-hero row and the rank badge each time the widget opens. Once, after the first
 * frame, it scales the background images to the widget's height. Each hero entry plays its
 * animation when clicked, and the rank button opens rank info on MainWidge.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BaseWidget : ZWidget<BaseWidget> {

	public RectTransform bg1;

	public Image bg3;

	public Image bg2;

    public Image bg4;

    public Image bg5;

    public Button rankBtn;

    public RectTransform imagePos;

	public Transform rolePos;

	//缩放值
	float scale = 1;
	/// <summary>
	/// Reference height: a widget 2000 units tall gives scale 2, doubling every background size.
	/// </summary>
	const float ucaleY = 1000;

	public override void Awake() {
		base.Awake ();
	}

	// Use this for initialization
	IEnumerator Start () {

        // Waiting until the end of the frame lets layout settle, so rect.height holds the final
        // size.
        yield return new WaitForEndOfFrame();

        scale =  this.GetComponent<RectTransform> ().rect.height / ucaleY;

        // The sizes are multiplied rather than set, so they scale the sizes authored in the
        // editor.
        this.bg1.sizeDelta *= scale;
        this.bg2.GetComponent<RectTransform> ().sizeDelta *= scale;
		this.bg3.GetComponent<RectTransform> ().sizeDelta *= scale;
        this.bg4.GetComponent<RectTransform> ().sizeDelta *= scale;
        this.bg5.GetComponent<RectTransform> ().sizeDelta *= scale;     
        this.bg2.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
    }

	public override void Open ()
	{
		isMutex = false;

        base.Open ();

		Load ();
	}

	public void Load(){
		//最上面的英雄列表
		List<Hashtable> listHS = ZUserData.instance.GetAllRoles ();
        // Load runs on every Open, so old entries are cleared first to avoid duplicates.
        TrasformTool.ClearChildren(rolePos);

        for (int i = 0; i < listHS.Count; i++) {

			RectTransform trans = ZResTool.instance.GetRole02 (HashtableTool.GetVal<int>(listHS [i], "roleid", 0));


            trans.SetParent (rolePos, false);

            RoleAnimation script = trans.GetComponent<RoleAnimation>();
            script.isOn = true;
            script.MyStart();
            // Remove-then-add keeps exactly one OnClickRole handler per entry.
            script.OnClick -= OnClickRole;
            script.OnClick += OnClickRole;
        }

        //排名点击事件
        rankBtn.onClick.RemoveListener(OnClickRankImg);
        rankBtn.onClick.AddListener(OnClickRankImg);


        TrasformTool.ClearChildren(imagePos);
        string rankImage = HashtableTool.GetVal<string>(ZUserData.instance.GetUser(), "fight_1v1", null);
        // fight_1v1 is a '|' separated list of ints, and only the first value picks the badge; for
        // example, "3|120" shows badge 3.
        int[] lengthAry = ZMethodTool.Split<int>(rankImage, '|');

        Transform rank = ZResTool.instance.GetRankImage(lengthAry[0]);
        rank.SetParent(imagePos);
        // SetParent keeps the world position by default and adjusts the local scale, so the scale
        // is reset to one here.
        rank.localScale = Vector3.one;
    }

    void OnClickRole(RoleAnimation roleAnim)
    {
        roleAnim.PlayAnimation();
    }

    void OnClickRankImg()
    {
        //点击排行榜小图片
        ZWidget<MainWidge>.instance.OpenRankInfo();
    }    

	public override void Close ()
	{
		base.Close ();
	}
}
