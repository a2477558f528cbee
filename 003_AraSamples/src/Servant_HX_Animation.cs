/*
 * Drives the servant's Spine skeletons from the move ability's state events. MyStart finds an
 * AbilityServantBaseMoveAI among the affixes and subscribes to its jump, move, attack, drag, hit
 * and fall events. Each state plays on its own track of the normal skeleton, above the looping
 * Standby on track 0, and drag swaps to a second skeleton. Update sizes the box collider to
 * whichever skeleton is shown. MyDestroy returns everything to Standby.
 */
using UnityEngine;
using Spine.Unity;
using Spine;

public class Servant_HX_Animation : MonoBehaviour
{
    public SkeletonAnimation sAnimation_normal;
    public SkeletonAnimation sAnimation_drag;
    SkillServant servant;
    AbilityServantBaseMoveAI servantBaseMove;
    Ability1144 ability1144;
    BoxCollider2D boxCollider2D;
    MeshRenderer meshRenderer_normal;
    MeshRenderer meshRenderer_drag;

    /// <summary>
    /// Each entry doubles as a flag: non-null means that state's track is playing.
    /// </summary>
    TrackEntry jumpTrackEntry;//跳跃Track
    TrackEntry moveTrackEntry;//前进Track
    TrackEntry attackTrackEntry;//攻击Track
    TrackEntry fallTrackEntry;//下落Track

    /// <summary>
    /// Holds the callback from the latest hit; it runs once, either when that hit's animation ends
    /// or when a newer hit replaces it.
    /// </summary>
    CzfEvent getHurtCallback;
    void Awake()
    {
        servant = GetComponentInParent<SkillServant>();
        servant.OnMyStart -= MyStart;
        servant.OnMyStart += MyStart;
        servant.OnMyDestroy -= MyDestroy;
        servant.OnMyDestroy += MyDestroy;
        boxCollider2D = GetComponent<BoxCollider2D>();
        meshRenderer_normal = sAnimation_normal.GetComponent<MeshRenderer>();
        meshRenderer_drag = sAnimation_drag.GetComponent<MeshRenderer>();
    }

    // Use this for initialization
    void Start()
    {
        sAnimation_normal.state.SetAnimation(0, "Standby", true);
    }
    void MyStart(SkillCreated sc)
    {
        foreach (var item in servant.allAffix)
        {
            if (item.ablility is AbilityServantBaseMoveAI)
            {
                servantBaseMove = item.ablility as AbilityServantBaseMoveAI;
                // The same object is used through both types; the attack, drag, hit and fall
                // events come from Ability1144.
                ability1144 = servantBaseMove as Ability1144;
                servantBaseMove.OnJump -= MyJump;
                servantBaseMove.OnJump += MyJump;
                servantBaseMove.OnMove -= MyMove;
                servantBaseMove.OnMove += MyMove;
                ability1144.OnAttack -= MyAttack;
                ability1144.OnAttack += MyAttack;
                ability1144.OnDrag -= MyDrag;
                ability1144.OnDrag += MyDrag;
                ability1144.OnGetHit -= MyGetHurt;
                ability1144.OnGetHit += MyGetHurt;
                ability1144.OnFall -= MyFall;
                ability1144.OnFall += MyFall;
            }
        }
    }
    // Update is called once per frame
    void Update()
    {
        if (sAnimation_normal.gameObject.activeSelf)
        {
            // The offset is the mesh bounds' centre in the skeleton's local space, and the size is
            // the world-space bounds size, so the collider follows the animated shape each frame.
            boxCollider2D.offset = sAnimation_normal.transform.InverseTransformPoint(meshRenderer_normal.bounds.center);
            boxCollider2D.size = meshRenderer_normal.bounds.size;
        }
        else
        {
            boxCollider2D.offset = sAnimation_drag.transform.InverseTransformPoint(meshRenderer_drag.bounds.center);
            boxCollider2D.size = meshRenderer_drag.bounds.size;
        }
    }
    //跳跃状态
    void MyJump(bool state)
    {
        // A track starts only when it is not already playing and is cleared only when it is
        // playing, so repeated true or false calls don't restart it or clear it twice.
        if (state && jumpTrackEntry == null)
        {
            jumpTrackEntry = sAnimation_normal.state.SetAnimation(7, "attack", true);
        }
        else if (!state && jumpTrackEntry != null)
        {
            sAnimation_normal.state.ClearTrack(7);
            jumpTrackEntry = null;
        }
    }
    //移动状态
    void MyMove(bool state)
    {
        if (state && moveTrackEntry == null)
        {
            moveTrackEntry = sAnimation_normal.state.SetAnimation(1, "Forward", true);
        }
        else if (!state && moveTrackEntry != null)
        {
            sAnimation_normal.state.ClearTrack(1);
            moveTrackEntry = null;
        }
    }
    //受伤状态
    void MyGetHurt(CzfEvent callBack)
    {
        // A callback still pending from the previous hit is run before it is replaced, so none is
        // dropped.
        if (getHurtCallback != null)
        {
            getHurtCallback();
            getHurtCallback = null;
        }
        getHurtCallback = callBack;
        // The clip does not loop, so Complete fires once at its end.
        sAnimation_normal.state.SetAnimation(3, "Gethit1", false).Complete += GetHurtComplete;
    }
    //受伤动画完成回调
    private void GetHurtComplete(TrackEntry getHurtTrack)
    {
        // The handler is unhooked here because it is added to each hit's entry.
        getHurtTrack.Complete -= GetHurtComplete;
        sAnimation_normal.state.ClearTrack(3);
        if (getHurtCallback != null)
        {
            getHurtCallback();
            getHurtCallback = null;
        }
    }
    //攻击状态
    void MyAttack(bool state)
    {
        if (state && attackTrackEntry == null)
        {
            // Track 10 is applied after the lower tracks, so its keys win wherever they touch the
            // same bones.
            attackTrackEntry = sAnimation_normal.state.SetAnimation(10, "attack", false);
        }
        else if (!state && attackTrackEntry != null)
        {
            sAnimation_normal.state.ClearTrack(10);
            attackTrackEntry = null;
        }
    }
    //下落状态
    void MyFall(bool state)
    {
        if (state && fallTrackEntry == null)
        {
            fallTrackEntry = sAnimation_normal.state.SetAnimation(11, "Fall", true);
        }
        else if (!state && fallTrackEntry != null)
        {
            sAnimation_normal.state.ClearTrack(11);
            fallTrackEntry = null;
        }
    }
    //掉线状态
    void MyDrag(bool state)
    {
        // Only one skeleton is active at a time, and Update reads the active one to size the
        // collider.
        if (state && !sAnimation_drag.gameObject.activeSelf)
        {
            sAnimation_drag.gameObject.SetActive(true);
            sAnimation_normal.gameObject.SetActive(false);
        }
        else if (!state && sAnimation_drag.gameObject.activeSelf)
        {
            sAnimation_drag.gameObject.SetActive(false);
            sAnimation_normal.gameObject.SetActive(true);
        }
    }
    //技能清除
    void MyDestroy(SkillCreated sc, RoleController role)
    {
        // Clears every track, then restores Standby and the normal skeleton. The entry fields are
        // nulled so that the next start's events begin from idle.
        sAnimation_normal.ClearState();
        sAnimation_normal.state.SetAnimation(0, "Standby", true);
        sAnimation_normal.gameObject.SetActive(true);
        sAnimation_drag.gameObject.SetActive(false);
        jumpTrackEntry = null;
        moveTrackEntry = null;
        attackTrackEntry = null;
        fallTrackEntry = null;
    }
}
