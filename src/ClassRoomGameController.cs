/*
 * Runs the classroom level's interactive tasks. Drag-tool callbacks start DOTween tweens, Animator
 * or Spine animations and coroutines. When a task finishes for the first time, it sets one of
 * ClassRoomPageManager's STEP_1 to STEP_5 flags and calls CheckLevelComplete. Desk objects are
 * handed to the drag tool one at a time, in list order, until the placement counter reaches the
 * list's count. m_Container is zoomed in for close-ups and zoomed back out afterwards. The Plane
 * material's texture is swapped during the plane animation and put back in OnDisable.
 */
using DG.Tweening;
using Spine.Unity;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ClassRoomGameController : BaseView
{
    /// <summary>
    /// Assigned in Awake, so it is null until this component has awoken; other classes reach the
    /// controller through it.
    /// </summary>
    public static ClassRoomGameController Instance;
    /// <summary>
    /// Root transform that ZoomIn scales and moves; ZoomOut returns it to scale 1 at the local
    /// origin.
    /// </summary>
    public Transform m_Container;
    [Space]
    public AudioClip m_BackgroundMusic;
    public Transform m_Desk;
    /// <summary>
    /// The list order decides which object is offered next, and Count is the number of placements
    /// needed before STEP_1 is set.
    /// </summary>
    public List<ObjectOnDesk> m_ObjectOnDesk;
    public SkeletonAnimation Charactor;
    public Animator m_AnimatorPlane;
    public Animator m_AnimatorLoveLetter;
    public Transform m_Timetable;
    /// <summary>
    /// Local positions for the small particle, indexed by the rubbish collider name's last digit
    /// minus one; a collider ending in '1' uses element 0.
    /// </summary>
    public Vector3[] RubishPaticlePos;
    /// <summary>
    /// Its mainTexture is replaced in PlayPlaneFlyAnim and restored from CachePlane in OnDisable.
    /// </summary>
    public Material Plane;

    [HideInInspector]
    int m_DragObjectOnDeskProgress;

    /// <summary>
    /// Never reset here; sweeps 1 and 2 show a small particle, and the third and later sweeps
    /// complete STEP_2.
    /// </summary>
    int m_ClearRubbishCount;

    /// <summary>
    /// Holds the Plane texture as it was before the first swap; it is captured only once.
    /// </summary>
    Texture CachePlane;

	void Awake ()
    {
        Instance = this;
    }

    public void Init()
    {
    }

    #region 工具钩子 当拖动工具按下抬起时会改变工具的位置

    /// <summary>
    /// 按顺序清扫垃圾
    /// </summary>
    public void OnTool2Hover(CollisionTriggerTool tool)
    {
        // Incremented before the animation starts, so the first sweep passes 1. Dragging stays off
        // until the sequence's OnComplete turns it back on.
        m_ClearRubbishCount++;
        tool.SetDragEnable(false);
        tool.HideDraggingTip();
        PlayBesomCleanAnim(tool, m_ClearRubbishCount);
    }

    /// <summary>
    /// 检查课程表
    /// </summary>
    public void OnTool3Click(Transform item)
    {
        ShowTimetablePopup(item);
        AudioManager.Instance.PlaySoundEffect("lv3/schedule", 1f);
    }

    /// <summary>
    /// 收到情书
    /// </summary>
    public void OnTool4Hover(CollisionTriggerTool tool)
    {
        tool.HideDraggingTip();
        ClassRoomUIController.Instance.HideFirstBar();
        // Zooms to 1.2x toward (-0.5, 0.3) over 0.5 s; PlayPlaneFlyAnim zooms back out once the
        // letter has been shown.
        ZoomIn(1.2f, new Vector3(-0.5f, 0.3f, 0), 0.5f);
        // The dragged tool is hidden while the plane plays; PlayPlaneFlyAnim reactivates it and
        // resets its position.
        tool.drager.dragTarget.gameObject.SetActive(false);
        StartCoroutine(PlayPlaneFlyAnim(tool));
    }
    /// <summary>
    /// 和老师携手
    /// </summary>
    public void OnTool5Hover(CollisionTriggerTool tool)
    {
        tool.SetDragEnable(false);
        ClassRoomUIController.Instance.HideFirstBar();
        // Both dragging and the component itself are switched off, so the tool gets no further
        // hovers during the roughly 10.7 s sequence.
        tool.enabled = false;
        tool.HideDraggingTip();
        StartCoroutine(PlayQianshouAnim(tool));        
    }

    IEnumerator PlayQianshouAnim(CollisionTriggerTool tool)
    {
        Transform col = tool.currentCollider.transform;
        // The jump and the scale-up both last 0.5 s, matching the wait that follows.
        tool.drager.dragTarget.DOJump(col.GetChild(0).position, 1.5f, 1, 0.5f);
        tool.drager.dragTarget.DOScale(new Vector3(2, 2, 1), 0.5f);
        yield return new WaitForSeconds(0.5f);
        tool.drager.dragTarget.gameObject.GetComponent<Animation>().Play();
        yield return new WaitForSeconds(1.2f);
        tool.drager.dragTarget.gameObject.SetActive(false);
        // Scale and colour are reset while the target is hidden, so it reappears later in its
        // default look.
        tool.drager.dragTarget.transform.localScale = Vector3.one * 0.5f;
        tool.drager.dragTarget.gameObject.GetComponent<UnityEngine.UI.Image>().color = Color.white;
        Charactor.AnimationName = "qianshou";
        ZoomIn(1.2f, new Vector3(-0.5f, 0.3f, 0), 0.5f);
        AudioManager.Instance.PlaySoundEffect("lv3/holdinghands",1f); 
        // The character holds this animation for 9 s before returning to "standby".
        yield return new WaitForSeconds(9f);
        ZoomOut();
        Charactor.AnimationName = "standby";
        ClassRoomUIController.Instance.ShowFirstBar();
        tool.drager.dragTarget.gameObject.SetActive(true);
        tool.drager.BackPosition();
        tool.drager.SetDefaultPosition();
        tool.SetDragEnable(true);
        tool.enabled = true;

        // The flag and CheckLevelComplete run only on the first completion, while the particle and
        // sound play on every repeat.
        if(!ClassRoomPageManager.Instance.STEP_5)
        {
            ClassRoomPageManager.Instance.STEP_5 = true;
            ClassRoomPageManager.Instance.CheckLevelComplete();
        }
        ClassRoomPageManager.Instance.quanpingParticle.Play();
        AudioManager.Instance.PlaySoundEffect("UI/magic", 1f);
    }
    /// <summary>
    /// 蛋糕和心型果冻工具放到  蛋糕碟 的动画
    /// </summary>
    public IEnumerator PlayHeartJampToCakeAnim(CollisionTriggerTool tool)
    {
        Transform col = tool.currentCollider.transform;
        tool.drager.dragTarget.DOJump(col.GetChild(0).position, 1.5f, 1, 0.5f);
        tool.drager.dragTarget.DOScale(new Vector3(2, 2, 1), 0.5f);
        yield return new WaitForSeconds(1.5f);
        tool.drager.dragTarget.gameObject.SetActive(false);
        yield return new WaitForSeconds(3f);

        ClassRoomUIController.Instance.ShowFirstBar();
        tool.drager.dragTarget.gameObject.SetActive(true);
        tool.drager.BackPosition();
        tool.drager.SetDefaultPosition();
        tool.SetDragEnable(true);
        tool.enabled = true;
        ZoomOut();

        if (!ClassRoomPageManager.Instance.STEP_5)
        {
            ClassRoomPageManager.Instance.STEP_5 = true;
            ClassRoomPageManager.Instance.CheckLevelComplete();
        }
        ClassRoomPageManager.Instance.quanpingParticle.Play();
        AudioManager.Instance.PlaySoundEffect("UI/magic", 1f);
    }

    /// <summary>
    /// 扫把飘落垃圾扫把的动画
    /// </summary>
    /// <param name="tool"></param>
    public void PlayBesomCleanAnim( CollisionTriggerTool tool, int clearCount)
    {
        Transform col = tool.currentCollider.transform;
        // Only the name's final character is parsed: a collider named "...3" gives 3, which
        // selects RubishPaticlePos[2].
        int rubishIndex = int.Parse(col.name[col.name.Length - 1].ToString());
        Transform target = tool.drager.dragTarget;
        target.GetComponentInChildren<ParticleSystem>().Play();

        Vector3 offset = tool.drager.orginToTriggerOffset;

        Sequence mySequence = DOTween.Sequence();
        mySequence.Append(target.DOMove(col.position + offset + new Vector3(0.5f, 0 , 0), 0.2f));
        mySequence.AppendCallback(() => {
            AudioManager.Instance.PlaySoundEffect("lv3/blusher_use", 1f);
        });
        mySequence.Append(target.DOLocalRotate(new Vector3(0, 0, 20), 0.2f));
        mySequence.Append(target.DOLocalRotate(Vector3.zero, 0.2f));
        mySequence.Append(target.DOLocalRotate(new Vector3(0, 0, 20), 0.2f));
        mySequence.Append(target.DOLocalRotate(Vector3.zero, 0.2f));
        mySequence.Append(target.DOLocalRotate(new Vector3(0, 0, 20), 0.2f));
        mySequence.Append(target.DOLocalRotate(Vector3.zero, 0.2f));
        mySequence.Play();
        tool.HideDraggingTip();
        // Registered after Play(); it still takes effect because the sequence only advances on
        // later frames.
        mySequence.OnComplete(() =>
        {
            target.GetComponentInChildren<ParticleSystem>().Stop();
            Destroy(col.gameObject);
            tool.SetDragEnable(true);
            tool.enabled = true;
            tool.drager.BackPosition();
            // With clearCount 1 or 2, the small particle moves to this rubbish's spot; from 3
            // onward, the full-screen completion branch below runs instead.
            if (clearCount < 3)
            {
                ClassRoomPageManager.Instance.quanpingsmallParticle.transform.localPosition = RubishPaticlePos[rubishIndex-1];
                ClassRoomPageManager.Instance.quanpingsmallParticle.Play();
                AudioManager.Instance.PlaySoundEffect("UI/shiny", 1f);
            }
            
            if (clearCount >= 3 && !ClassRoomPageManager.Instance.STEP_2)
            {
                ClassRoomPageManager.Instance.STEP_2 = true;
                ClassRoomPageManager.Instance.quanpingParticle.Play();
                ClassRoomPageManager.Instance.CheckLevelComplete();
                AudioManager.Instance.PlaySoundEffect("UI/magic", 1f);
            }
        });
    }

    /// <summary>
    /// Scale and position share the same duration and ease, so both finish together.
    /// </summary>
    public void ZoomIn(float scale, Vector3 endPos, float duration)
    {
        m_Container.DOScale(scale, duration).SetEase(Ease.OutQuart);
        m_Container.DOLocalMove(endPos, duration).SetEase(Ease.OutQuart);
    }

    public void ZoomOut()
    {
        m_Container.DOScale(1, 0.4f).SetEase(Ease.OutQuart);
        m_Container.DOLocalMove(Vector3.zero, 0.4f).SetEase(Ease.OutQuart);
    }
    #endregion

    /// <summary>
    /// Static, so it can be called without Instance; it opens the TimetablePopup view and passes
    /// the clicked transform.
    /// </summary>
    public static void ShowTimetablePopup(Transform item)
    {
        Show<TimetablePopup>("TimetablePopup", item);
    }

    public void StartDragDeskObject(CollisionTriggerTool tool)
    {
        // Picks the first object still in STATE_WAIT_DRAG, so objects are offered in list order.
        for (var i = 0; i < m_ObjectOnDesk.Count; i++)
        {
            var item = m_ObjectOnDesk[i];
            if (item.m_State == ObjectOnDesk.STATE_WAIT_DRAG)
            {
                // The object is moved under the drag target at local (40, 0, 0) and scale 70, so
                // it travels with the hand.
                item.m_Root.SetParent(tool.drager.dragTarget);
                item.m_Root.localPosition = new Vector3(40, 0, 0);
                item.m_Root.localScale = Vector3.one * 70;
                tool.drager.dragTarget.gameObject.GetComponent<Animation>().enabled = true;
                ClassRoomPageManager.Instance.m_UiController.BaghandTips.SetActive(true);
                // The tool's target collider and tip arrow are switched to this object's place
                // slot, so only that slot accepts the drop.
                tool.SetCollider(item.m_PlaceSlot);
                tool.draggingTip = item.m_PlaceSlot.Find("Arrow").gameObject;
                break;
            }
        }
    }

    /// <summary>
    /// 手拿袜子／首饰盒／口红／拿杯子的动画
    /// </summary>
    /// <param name="tool"></param>
    public void PlayDeskObjAnim(CollisionTriggerTool tool)
    {
        // Does nothing when there is no drager or when the drag target has fewer than two
        // children.
        if (tool.drager == null || tool.drager.dragTarget.transform.childCount < 2) { return; }
        tool.drager.dragTarget.gameObject.GetComponent<Animation>().enabled = true;
        ClassRoomPageManager.Instance.m_UiController.BaghandTips.SetActive(true);
    }

    /// <summary>
    ///停止手拿袜子／首饰盒／口红／拿杯子动画 
    /// </summary>
    /// <param name="tool"></param>
    public void StopDeskObjAnim(CollisionTriggerTool tool)
    {
        if (tool.drager == null) { return; }
        tool.drager.dragTarget.gameObject.GetComponent<Animation>().enabled = false;
        ClassRoomPageManager.Instance.m_UiController.BaghandTips.SetActive(false);
        // After the animation is disabled, the scale is set back to one so the target does not
        // stay in an animated pose.
        tool.drager.dragTarget.localScale = Vector3.one;
    }

    /// <summary>
    /// Looks up the child named "Item". If that object has not yet been placed, it goes back under
    /// m_Desk at world position (100, 100, 0).
    /// </summary>
    public void EndDragDeskObject(UGUIDrag drag)
    {
        var item = drag.dragTarget.Find("Item").GetComponent<ObjectOnDesk>();
        if (item != null && item.m_State == ObjectOnDesk.STATE_WAIT_DRAG)
        {
            item.m_Root.SetParent(m_Desk);
            item.m_Root.position = new Vector3(100, 100, 0);
        }
    }

    /// <summary>
    /// Each call parents the dragged object to the desk, marks it placed and advances the counter.
    /// When the counter reaches the list size, the tool and drager are disabled and STEP_1 is set.
    /// Otherwise the tool returns home, and the next object is offered after 0.5 s.
    /// </summary>
    public void OnDeskHover(CollisionTriggerTool tool)
    {
        tool.SetDragEnable(false);
        var item = tool.drager.dragTarget.Find("Item").GetComponent<ObjectOnDesk>();
        if (item != null)
        {
            tool.HideDraggingTip();
            item.m_Root.SetParent(m_Desk);
            item.SetState(ObjectOnDesk.STATE_PLACED);
        }
        m_DragObjectOnDeskProgress++;
        if (m_DragObjectOnDeskProgress >= m_ObjectOnDesk.Count)
        {
            tool.SetDragEnable(false);
            tool.enabled = false;
            tool.drager.enabled = false;

            if (!ClassRoomPageManager.Instance.STEP_1)
            {
                ClassRoomPageManager.Instance.STEP_1 = true;
                ClassRoomPageManager.Instance.quanpingParticle.Play();
                ClassRoomPageManager.Instance.CheckLevelComplete();
                AudioManager.Instance.PlaySoundEffect("UI/magic", 1f);
                AudioManager.Instance.PlaySoundEffect("UI/great", 1f);
            }

        }
        else
        {
            tool.drager.BackPosition();
            tool.SetDragEnable(true);
            tool.enabled = true;
            item.PlayCompleteParticle();
            StartCoroutine(ShowNextObj(tool));
        }
    }

    /// <summary>
    /// The 0.5 s delay lets the tool return before the next object is attached to it.
    /// </summary>
    IEnumerator ShowNextObj(CollisionTriggerTool tool)
    {
        yield return new WaitForSeconds(0.5f);
        StartDragDeskObject(tool);
    }

    void OnDisable()
    {
        // Restores only when a texture was cached, that is, after the plane animation has run at
        // least once.
        if (CachePlane)
        {
            Plane.mainTexture = CachePlane;

        }
    }

    /// <summary>
    /// 盒子上的课程表弹出来的动画
    /// </summary>
    public void PlayTimetableComeout()
    {
        StartCoroutine(PlayTimetbaleComoutAnim());
    }
    public IEnumerator PlayTimetbaleComoutAnim()
    {
        yield return new WaitForSeconds(1.5f);
        m_Timetable.gameObject.SetActive(true);
        SpriteRenderer tempSpriteRenderer = m_Timetable.GetComponent<SpriteRenderer>();
        // Fades the sprite's colour to opaque white over 0.6 s.
        tempSpriteRenderer.DOColor(new Color(1,1,1,1), 0.6f);

        // STEP_3 is set as soon as the fade starts, without waiting for it to finish.
        if (!ClassRoomPageManager.Instance.STEP_3)
        {
            ClassRoomPageManager.Instance.STEP_3 = true;
            ClassRoomPageManager.Instance.quanpingParticle.Play();
            ClassRoomPageManager.Instance.CheckLevelComplete();
            AudioManager.Instance.PlaySoundEffect("UI/magic", 1f);
        }
    }

    /// <summary>
    /// 玩具飞机飞粉红色信签的动画
    /// </summary>
    /// <param name="tool"></param>
    /// <returns></returns>
    public IEnumerator PlayPlaneFlyAnim(CollisionTriggerTool tool)
    {
        m_AnimatorPlane.gameObject.SetActive(true);
        // Caches the original texture before the first replacement so OnDisable can restore it.
        if (!CachePlane)
            CachePlane = Plane.mainTexture;
        // Swaps in a preloaded texture; the original was cached just above so it can be restored.
        Plane.mainTexture = loadedTexture2D["Level3/skeleton.png"];
        m_AnimatorPlane.Play("animation");
        AudioManager.Instance.PlayMusic("lv3/Paper_Flip_03", 1f, true, true);
        yield return new WaitForSeconds(2.7f);
        // Stops the looping sound started above once the plane segment ends.
        AudioManager.Instance.StopMusicByPath("lv3/Paper_Flip_03");
        m_AnimatorLoveLetter.gameObject.SetActive(true);
        m_AnimatorPlane.gameObject.SetActive(false);
        m_AnimatorLoveLetter.Play("LoveLetter_Show");
        yield return new WaitForSeconds(6.5f);
        m_AnimatorLoveLetter.gameObject.SetActive(false);
        tool.drager.dragTarget.gameObject.SetActive(true);
        tool.drager.SetDefaultPosition();
        tool.SetDragEnable(true);
        tool.enabled = true;
        ZoomOut();
        ClassRoomUIController.Instance.ShowFirstBar();

        if(!ClassRoomPageManager.Instance.STEP_4)
        {
            ClassRoomPageManager.Instance.STEP_4 = true;
            ClassRoomPageManager.Instance.CheckLevelComplete();
        }
        ClassRoomPageManager.Instance.quanpingParticle.Play();
        AudioManager.Instance.PlaySoundEffect("UI/magic", 1f);
    }
}
