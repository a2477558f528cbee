/*
 * Drives a Spine character on a UI map. It hides chosen bones and loops idle, and after MyStart it
 * wanders left and right at random inside the map while showing one of two level badges. Clicking
 * the character raises OnClick and plays a one-off attack before it returns to idle. The wander
 * coroutine sets the animation on track 0 at every step for as long as it runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using Spine.Unity;
using UnityEngine.UI;

public class RoleAnimation : MonoBehaviour {  
    public string idelName;
    public string attackName;

    public string moveName;
    public string moveName02;
    /// <summary>
    /// Map width in local units. The wander zone is 0.3 of this width on either side of centre,
    /// which is ±840.
    /// </summary>
    private float mapLength = 2800;
    /// <summary>
    /// Walking speed in local units per second.
    /// </summary>
    private float speed = 200;
    public string jump;
    public Button clickArea;
    public RectTransform arrow;
    public event CzfEvent<RoleAnimation> OnClick;
    public Image lvBg;
    public Text roleLv;
    public Image joinLvBg;
    public Text joinRoleLv;
    [System.NonSerialized]
    public bool isOn;

    public string[] hiddenBones;
    SkeletonGraphic spine;

    public AudioSource moveAudioSource;

    void Start()
    {
        spine = GetComponentInChildren<SkeletonGraphic>();        
        HiddenBone();
        spine.AnimationState.SetAnimation(0, idelName, true);
        arrow.gameObject.SetActive(false);
        // Sets the initial badge state; AutoMoveTask replaces it one frame later using the
        // formation data.
        if (isOn)
        {
            lvBg.gameObject.SetActive(true);
            joinLvBg.gameObject.SetActive(true);
        }
        else
        {
            lvBg.gameObject.SetActive(false);
            joinLvBg.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Repeats the setup in Start, hooks the click area and launches the wander loop.
    /// </summary>
    public void MyStart()
    {
        Start();
        clickArea.onClick.RemoveListener(OnClickArea);
        clickArea.onClick.AddListener(OnClickArea);
        StartCoroutine(AutoMoveTask());
    }

    void HiddenBone()
    {
        if (hiddenBones != null && hiddenBones.Length > 0)
        {
            foreach (string bone in hiddenBones)
            {
                var skeleton = spine.Skeleton;
                var bone38 = skeleton.FindBone(bone);
                if (bone38 == null)
                {
                    Debug.LogError("Bone not found: bone38" + bone, this);
                    continue;
                }
                // A bone scaled to zero on both axes draws nothing. Names that are not found are
                // logged and skipped.
                bone38.ScaleX = bone38.ScaleY = 0;
            }
        }
    }

    IEnumerator AutoMoveTask()
    {
        yield return new WaitForEndOfFrame();

        // The GameObject name is the role id and must parse as an int; otherwise Convert throws
        // and the coroutine ends here.
        int roleId = System.Convert.ToInt32(name);
        var formation = ZUserData.instance.GetCurrentFormation();

        roleLv.text = "Lv."+ZUserData.instance.GetRoleLv(roleId).ToString();
        joinRoleLv.text = "Lv." + ZUserData.instance.GetRoleLv(roleId).ToString();

        // If this role is in the current formation, only joinLvBg shows; otherwise only lvBg
        // shows.
        if (HashtableTool.GetVal(formation,"roleid",0) == roleId)
        {
            lvBg.gameObject.SetActive(false);
            joinLvBg.gameObject.SetActive(true);
        }
        else
        {
            lvBg.gameObject.SetActive(true);
            joinLvBg.gameObject.SetActive(false);
        }

        transform.localPosition = new Vector3(Random.Range(-mapLength * 0.3f, mapLength * 0.3f), 0f, 0f);
        while(true)
        {
            float stayTime = Random.Range(1f, 5f);
            spine.AnimationState.SetAnimation(0, idelName, true);
            yield return new WaitForSeconds(stayTime);

            float moveLen;
            // Beyond +840 the step goes left, below -840 it goes right, and in between it can go
            // either way up to 600. For example, moveLen -400 at speed 200 gives time = 2 seconds.
            if (transform.localPosition.x > mapLength * 0.3f)
            {
                moveLen = Random.Range(-200, -600);
            }
            else if (transform.localPosition.x > -mapLength * 0.3f)
            {
                moveLen = Random.Range(-600, 600);
            }
            else
            {
                moveLen = Random.Range(200, 600);
            }
            float time = Mathf.Abs(moveLen / speed);
            float t = 0;
            spine.AnimationState.SetAnimation(0,moveName, true);
            // The role and both badges are turned according to direction, so they face the way
            // they walk.
            if (moveLen > 0)
            {
                transform.localRotation = new Quaternion(0, 0, 0, 0);
                lvBg.transform.localRotation = new Quaternion(0, 0, 0, 0);
                joinLvBg.transform.localRotation = new Quaternion(0, 0, 0, 0);
            }
            else
            {
                transform.localRotation = new Quaternion(0, 180, 0, 0);
                lvBg.transform.localRotation = new Quaternion(0, 180, 0, 0);
                joinLvBg.transform.localRotation = new Quaternion(0, 180, 0, 0);
            }

            if (moveAudioSource != null && ZUserData.instance.Sound == true)
            {
                moveAudioSource.Play();
            }

            // Position advances by speed times frame time until t reaches time, so the distance
            // covered only approximates moveLen.
            while (t < time)
            {
                yield return new WaitForEndOfFrame();
                t += Time.deltaTime;
                if (moveLen > 0)
                {
                    transform.localPosition += Vector3.right * speed * Time.deltaTime;
                }
                else
                {
                    transform.localPosition -= Vector3.right * speed * Time.deltaTime;
                }
            }

            // The sound is stopped whatever the Sound setting, even though that setting controls
            // Play.
            if (moveAudioSource != null)
            {
                moveAudioSource.Stop();
            }
        }
    }

    void OnClickArea()
    {
        if (OnClick != null)
        {
            OnClick(this);
        }
        PlayAnimation();
    }

    /// <summary>
    /// 播放人物攻击动作
    /// </summary>
    public void PlayAnimation()
    {
        // The attack plays once and idle is queued after it. The wander loop's next SetAnimation
        // on track 0 replaces either one.
        spine.AnimationState.SetAnimation(0, attackName, false);
        spine.AnimationState.AddAnimation(0, idelName, true, 0);
    }

}
