/*
 * Runs a ring-making scene in three stages. First the stone is cleaned by hovering a tool over it,
 * which then reveals a Spine ring animation. Next, drag tools are used on targets: each hover
 * handler plays a tween on the dragged tool, consumes the target and counts uses. When a tool's
 * count reaches its threshold, a one-shot callback on the tool's return tween sets a
 * RingDesignManager step flag and asks it to check completion. Finally, the decoration methods
 * change the ring's style, tint and gem sprites. PreLoadComplete swaps level textures into two
 * shared materials after caching the old ones, and OnDisable puts them back.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.UI;
using Spine.Unity;

public class RingDesignViewController : BaseView
{
    public Transform container;
    public Transform ringContainer;
    public SkeletonAnimation ringAnim;
    public SpriteRenderer stone;

    [Header("Material")]
    public Material ringMat;
    public Material ringMat2;

    /// <summary>
    /// Textures the two materials held before PreLoadComplete overwrote them, so OnDisable can
    /// restore them.
    /// </summary>
    Texture m_CacheRingTex;
    Texture m_CacheRing2Tex;


    [Header("Ring")]
    public Transform newRing;
    public SpriteRenderer ring;
    /// <summary>
    /// Starts at 1 to match stone_2_1, the sprite PreLoadComplete assigns, and advances up to 5 as
    /// the stone is cleaned.
    /// </summary>
    private int m_Tool0Step = 1;
    /// <summary>
    /// Counts hover calls since the last step; it is only ever incremented by one.
    /// </summary>
    private float m_Tool0Tick = 0f;

    /// <summary>
    /// Per-tool use counters; the thresholds that finish a tool are 3, 4, 4, 4, 4 and 5 for tools
    /// 1, 2, 3, 6, 4 and 5.
    /// </summary>
    private int m_tool1Count;
    private int m_tool2Count;
    private int m_tool3Count;
    private int m_tool6Count;
    private int m_tool4Count;
    private int m_tool5Count;
 
    /// <summary>
    /// Pool handed to SetSounds by the colour and gem changes, so PlayRandomSound picks one of
    /// these six clips.
    /// </summary>
    private string[] m_DecoraSoundEffect = new string[] { "lv2/good_job", "lv2/perfect", "lv2/great", "lv2/amazing", "lv2/sparkling", "lv2/lovely" };

    [Header("装饰戒指")]
    public SpriteRenderer ringCare;
    public SpriteRenderer bigDiamod;
    public SpriteRenderer leftmediumDiamod;
    public SpriteRenderer rightMediumDiamod;
    public SpriteRenderer leftSmallDiamod;
    public SpriteRenderer rightSmallDiamod;

    /// <summary>
    /// Local position and rotation the drill moves to for one hole; entries are picked by the hole
    /// collider's last name digit minus one.
    /// </summary>
    [System.Serializable]
    public class Tool5Pos
    {
        public Vector3 pos;
        public Vector3 rotation;
    }

    public Tool5Pos[] HoleRotation;


    /// <summary>
    /// Tints chosen by ChangeRingColor from the number after the last underscore of the button
    /// name, so valid suffixes are 0 to 9.
    /// </summary>
    Color32[] ringColors = new Color32[]
    {
        new Color32(255, 255, 255, 255),
        new Color32(176, 255, 235, 255),
        new Color32(200, 255, 158, 255),
        new Color32(255, 159, 131, 255),
        new Color32(131, 204, 255, 255),
        new Color32(242, 161, 255, 255),
        new Color32(255, 159, 159, 255),
        new Color32(159, 255, 176, 255),
        new Color32(159, 164, 255, 255),
        new Color32(255, 207, 135, 255)
    };

    /// <summary>
    /// Keeps the animated ring slot and the sprite ring hidden until the stone has been cleaned.
    /// </summary>
    public void Init()
    {
        ringAnim.skeleton.FindSlot("ring_1").Visible = false;
        newRing.gameObject.SetActive(false);
    }

    protected override void PreLoadComplete()
    {
        // The originals are cached before assignment; reversing the order would cache the level
        // textures and OnDisable would restore nothing useful.
        m_CacheRingTex = ringMat.mainTexture;
        m_CacheRing2Tex = ringMat2.mainTexture;
        ringMat.mainTexture = loadedTexture2D["Level1/ring.png"];
        ringMat2.mainTexture = loadedTexture2D["Level1/ring2.png"];
        stone.sprite = loadedSprite["Level1/stone/stone_2_1.png"];
        ring.sprite = loadedSprite["Level1/rings/Ringstyle_0.png"];
        // The child path is looked up exactly as written, so the scene hierarchy must use this
        // name.
        transform.Find("Cotainer/Bg").GetComponent<SpriteRenderer>().sprite = loadedSprite["Level1/LV1bg.jpg"];

        base.PreLoadComplete();
    }
    public void Show()
    {
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1f, 0.0f);
        // Slides the ring container in to x 0.5; StartDecoration later moves it back to 0.
        ringContainer.DOLocalMoveX(0.5f, 0.4f).SetEase(Ease.OutBack);
    }

    public void ZoomOut()
    {
        // Kills any running tween on the container so the new scale tween is not overridden
        // mid-way.
        container.DOKill();
        container.DOScale(1.2f, 0.3f);
    }

    public void ZoomIn()
    {
        // Once the level is complete the view keeps whatever scale it has.
        if (RingDesignManager.Instance.IsLevelComplete)
            return;
        container.DOKill();
        container.DOScale(1f, 0.3f);
    }

    /// <summary>
    /// Called repeatedly while the tool overlaps the stone. Each call lowers green and blue by 0.01
    /// down to a floor of 0.7, so a white stone reaches the floor after 30 calls. The step advances
    /// on the 81st call after the last advance, and the tick then resets. Steps 2 to 4 load
    /// stone_2_2 to stone_2_4 and set progress to 0.4, 0.6 and 0.8. Step 5 is reached after 4 × 81
    /// = 324 calls.
    /// </summary>
    public void OnToolHoverStone(CollisionTriggerTool tool)
    {
        Color red = stone.color;
        red.g -= 0.01f;
        red.b -= 0.01f;

        if (red.g < 0.7f)
        {
            red.g = 0.7f;
        }
        if (red.b < 0.7f)
        {
            red.b = 0.7f;
        }

        stone.color = red;
        m_Tool0Tick++;
        if (m_Tool0Tick > 80)
        {
            m_Tool0Step++;
            m_Tool0Tick = 0;
            if (m_Tool0Step < 5)
            {

                float progress = m_Tool0Step / 5f;
                RingDesignManager.Instance.uiController.proBar.progress = progress;
                string spriteName = "Level1/stone/stone_2_" + m_Tool0Step + ".png";
                StartCoroutine(LoadSpriteAndReplace(spriteName, stone));
                RingDesignManager.Instance.quanpingsmallParticle.transform.position = stone.transform.position;
                RingDesignManager.Instance.quanpingsmallParticle.Play();

                AudioManager.Instance.PlaySoundEffect("UI/shiny", 1f, 0f);
            }

            if (m_Tool0Step == 5)
            {

                string spriteName = "Level1/stone/stone_2_" + m_Tool0Step + ".png";
                // At the final step the tool is locked and disabled, and ToolComplete is hooked
                // onto its return tween. The hook is added before BackPosition so the end of that
                // tween is not missed.
                tool.SetDragEnable(false);

                tool.drager.OnTweenOverAction += (obj) =>
                {
                    StartCoroutine(ToolComplete());
                };
                tool.drager.BackPosition();
                tool.enabled = false;
                RingDesignManager.Instance.uiController.proBar.progress = 1;
                RingDesignManager.Instance.uiController.HideProgressBar();
            }

        }
    }

    /// <summary>
    /// Fades the tint built up by OnToolHoverStone back to white over one second.
    /// </summary>
    public void StoneColorout()
    {
        stone.DOColor(Color.white, 1f);
    }

    /// <summary>
    /// Timeline: 0.1 s after the effects start, the stone is destroyed and the ring animation
    /// plays. One second later the ring-style bar appears. After another 0.4 s the Spine ring slots
    /// are hidden and the sprite ring takes their place, so ChangeRingStyle can swap its sprite.
    /// </summary>
    IEnumerator ToolComplete()
    {
        RingDesignManager.Instance.uiController.HideFirstBar();
        RingDesignManager.Instance.quanpingParticle.Play();
        AudioManager.Instance.PlaySoundEffect("UI/magic", 1f, 0f);
        yield return new WaitForSeconds(0.1f);
        Destroy(stone.gameObject);
        ringAnim.skeleton.FindSlot("ring_1").Visible = true;
        ringAnim.AnimationName = "animation";
        yield return new WaitForSeconds(1);
        RingDesignManager.Instance.uiController.ShowSecondBar(RingDesignManager.Instance.uiController.ringStyleIcons);
        yield return new WaitForSeconds(0.4f);
        ringAnim.skeleton.FindSlot("ring_1").Visible = false;
        ringAnim.skeleton.FindSlot("ring_2").Visible = false;
        ringAnim.skeleton.FindSlot("ring_3").Visible = false;
        newRing.gameObject.SetActive(true);
    }

    public void ChangeRingStyle(GameObject go)
    {
        // The style id is the text after the last underscore, e.g. a button named Style_3 loads
        // Ringstyle_3.png. With no underscore, LastIndexOf gives -1 and the whole name is used.
        string info = go.name.Substring(go.name.LastIndexOf("_") + 1);
        string spriteName = "Level1/rings/Ringstyle_" + info + ".png";
        StartCoroutine(LoadSpriteAndReplace(spriteName, ring));
        GamePageManager.gamePageInstance.SetSounds(new string[] { "lv2/great", "lv2/perfect", "lv2/good_job", "lv2/lovely" });
        GamePageManager.gamePageInstance.PlayRandomSound();
        RingDesignManager.Instance.replaceParticle.transform.position = ring.transform.position;
        RingDesignManager.Instance.replaceParticle.Play();

        AudioManager.Instance.PlaySoundEffect("lv1/Star", 1f, 0f);
    }

    void OnDisable()
    {
        // Unity object truthiness skips the restore when nothing was cached, which happens if
        // PreLoadComplete never ran.
        if (m_CacheRingTex)
        {
            ringMat.mainTexture = m_CacheRingTex;
        }
        if (m_CacheRing2Tex)
        {
            ringMat2.mainTexture = m_CacheRing2Tex;
        }

    }

    /// <summary>
    /// Hammer-style tool. Drag is locked, and the drag target moves so that the trigger offset
    /// lands on the collider. The target then swings while the collider shrinks to 0.7 and then to
    /// 0. Every rotation value is computed from localEulerAngles.z when the sequence is built,
    /// before it plays. So the swings are ±15 degrees around the starting angle, and the last one
    /// returns to it.
    /// </summary>
    public void OnTool1Hover(CollisionTriggerTool tool)
    {
        Vector3 offset = tool.drager.orginToTriggerOffset;

        tool.SetDragEnable(false);
        Transform drager = tool.drager.dragTarget;
        Sequence seq = DOTween.Sequence();
        seq.Append(drager.DOMove(tool.currentCollider.transform.position + offset, 0.2f));
        seq.Append(drager.DOLocalRotate(new Vector3(0, 0, drager.localEulerAngles.z + 15), 0.15f));
        seq.Append(drager.DOLocalRotate(new Vector3(0, 0, drager.localEulerAngles.z - 15), 0.15f).SetEase(Ease.OutBack));
        seq.Append(drager.DOLocalRotate(new Vector3(0, 0, drager.localEulerAngles.z + 15), 0.15f));
        seq.Append(drager.DOLocalRotate(new Vector3(0, 0, drager.localEulerAngles.z - 15), 0.15f).SetEase(Ease.OutBack));
        seq.Append(tool.currentCollider.transform.DOScale(0.7f, 0.2f));
        seq.Append(drager.DOLocalRotate(new Vector3(0, 0, drager.localEulerAngles.z + 15), 0.15f));
        seq.Append(drager.DOLocalRotate(new Vector3(0, 0, drager.localEulerAngles.z - 15), 0.15f).SetEase(Ease.OutBack));
        seq.Append(drager.DOLocalRotate(new Vector3(0, 0, drager.localEulerAngles.z + 15), 0.15f));
        seq.Append(drager.DOLocalRotate(new Vector3(0, 0, drager.localEulerAngles.z), 0.15f));
        seq.Append(tool.currentCollider.transform.DOScale(0, 0.2f));
        seq.Play();

        // Four hit sounds, spread over the swings by their delay argument.
        AudioManager.Instance.PlaySoundEffect("lv1/hit", 1f, 0.3f);
        AudioManager.Instance.PlaySoundEffect("lv1/hit", 1f, 0.5f);
        AudioManager.Instance.PlaySoundEffect("lv1/hit", 1f, 1f);
        AudioManager.Instance.PlaySoundEffect("lv1/hit", 1f, 1.3f);

        tool.HideDraggingTip();
        // Shown for the length of the animation; the completion callback removes it with
        // BlockLayer.Remove(0).
        BlockLayer.Show("BlockLayer2");
        seq.OnComplete(() =>
        {
            RingDesignManager.Instance.togetherParticle.transform.position = tool.currentCollider.transform.position;
            RingDesignManager.Instance.togetherParticle.Play();
            AudioManager.Instance.PlaySoundEffect("UI/shiny", 1f, 0f);
            Destroy(tool.currentCollider.gameObject);
            // Drag is re-enabled between an off/on toggle of the component, and then the tool is
            // sent back to its start.
            tool.enabled = false;
            tool.SetDragEnable(true);
            tool.enabled = true;
            tool.drager.BackPosition();

            m_tool1Count++;
            // The third use hooks OnTool1Back. Removing before adding prevents a double
            // subscription, and clearing the voice path stops the drag prompt.
            if (m_tool1Count == 3)
            {
                tool.drager.OnTweenOverAction -= OnTool1Back;
                tool.drager.OnTweenOverAction += OnTool1Back;
                tool.startDragVoicePath = null;
            }

            BlockLayer.Remove(0);
        });
    }

    /// <summary>
    /// Unsubscribes itself so it runs once per return tween. The STEP_1 guard makes sure the flag,
    /// effects and CheckLevelComplete happen only the first time.
    /// </summary>
    void OnTool1Back(UGUIDrag drager)
    {
        drager.OnTweenOverAction -= OnTool1Back;
        if (!RingDesignManager.Instance.STEP_1)
        {
            RingDesignManager.Instance.STEP_1 = true;
            RingDesignManager.Instance.quanpingParticle.Play();
            RingDesignManager.Instance.CheckLevelComplete();
            AudioManager.Instance.PlaySoundEffect("UI/magic", 1f, 0f);
        }
    }

    /// <summary>
    /// Flame tool. The collider must have children p1 and p2; the tool jumps to p1 in 0.2 s, then
    /// sweeps to p2 over 1.5 s. The looping fire sound is stopped by path when the sweep ends.
    /// </summary>
    public void OnTool2Hover(CollisionTriggerTool tool)
    {
        Vector3 offset = tool.drager.orginToTriggerOffset;

        Vector3 p1 = tool.currentCollider.transform.Find("p1").position + offset;
        Vector3 p2 = tool.currentCollider.transform.Find("p2").position + offset;
        tool.SetDragEnable(false);
        Transform drager = tool.drager.dragTarget;
        Sequence seq = DOTween.Sequence();
        seq.Append(drager.DOMove(p1, 0.2f));
        seq.Append(drager.DOMove(p2, 1.5f));

        seq.Play();

        tool.HideDraggingTip();

       

        AudioManager.Instance.PlayMusic("lv1/Fire");
        BlockLayer.Show("BlockLayer2");
        seq.OnComplete(() =>
        {
            AudioManager.Instance.StopMusicByPath("lv1/Fire");
            RingDesignManager.Instance.togetherParticle.transform.position = tool.currentCollider.transform.position;
            RingDesignManager.Instance.togetherParticle.Play();
            AudioManager.Instance.PlaySoundEffect("UI/shiny", 1f, 0f);
            Destroy(tool.currentCollider.gameObject);
            tool.enabled = false;
            tool.SetDragEnable(true);
            tool.enabled = true;
            tool.drager.BackPosition();

            m_tool2Count++;
            // The fourth use hooks OnTool2Back, the same pattern as tool 1.
            if (m_tool2Count == 4)
            {
                tool.drager.OnTweenOverAction -= OnTool2Back;
                tool.drager.OnTweenOverAction += OnTool2Back;
                tool.startDragVoicePath = null;
            }

            BlockLayer.Remove(0);
        });
    }

    void OnTool2Back(UGUIDrag drager)
    {
        drager.OnTweenOverAction -= OnTool2Back;
        if (!RingDesignManager.Instance.STEP_2)
        {
            RingDesignManager.Instance.STEP_2 = true;
            RingDesignManager.Instance.quanpingParticle.Play();
            RingDesignManager.Instance.CheckLevelComplete();
            AudioManager.Instance.PlaySoundEffect("UI/magic", 1f, 0f);
        }
    }

    /// <summary>
    /// Spray tool. The particle plays on arrival and again at 0.7 s (0.2 s move plus 0.5 s wait),
    /// and the sequence ends at 1.45 s. Meanwhile the collider's first child fades to full alpha
    /// starting at 0.2 s.
    /// </summary>
    public void OnTool3Hover(CollisionTriggerTool tool)
    {
        tool.SetDragEnable(false);
        Transform target = tool.drager.dragTarget;
        target.GetComponentInChildren<ParticleSystem>().Play();
        Sequence seq = DOTween.Sequence();
        seq.Append(target.DOMove(tool.currentCollider.transform.position + new Vector3(0.8f, -0.4f), 0.2f));
        seq.AppendInterval(0.5f);

        seq.AppendCallback(() =>
        {
            target.GetComponentInChildren<ParticleSystem>().Play();
        });
        seq.AppendInterval(0.75f);

        seq.Play();

        AudioManager.Instance.PlaySoundEffect("lv1/spray", 1f, 0.4f);
        AudioManager.Instance.PlaySoundEffect("lv1/spray", 1f, 0.95f);


        tool.HideDraggingTip();
        tool.currentCollider.transform.GetChild(0).GetComponent<SpriteRenderer>().DOFade(1f, 0.5f).SetDelay(0.2f);

        BlockLayer.Show("BlockLayer2");
        seq.OnComplete(() =>
        {
            // The last character of the collider name is its 1-based tip index, e.g. a name ending
            // in 3 clears draggingTips[2]; only single-digit suffixes work.
            int index = int.Parse(tool.currentCollider.name.Substring(tool.currentCollider.name.Length-1));
            tool.draggingTips[index-1] = null;

            Destroy(tool.currentCollider);
            tool.enabled = false;
            tool.SetDragEnable(true);
            tool.enabled = true;
            tool.drager.BackPosition();

            m_tool3Count++;
            // Tool 3 sets no step flag. After its fourth use, its next return activates Tool6 in
            // the first bar, hides this tool and points a hand tip from Tool6 to just above the
            // ring.
            if (m_tool3Count == 4)
            {
                tool.startDragVoicePath = null;
                tool.drager.OnTweenOverAction += (a) =>
                {
                    GameObject go = RingDesignManager.Instance.uiController.firstBar.Find("Tool6").gameObject;
                    go.SetActive(true);
                    tool.gameObject.SetActive(false);
                    RingDesignManager.Instance.uiController.ShowHandTip(go.transform.position,
                        ring.transform.position + Vector3.up * 0.8f);
                };
            }

            BlockLayer.Remove(0);
        });
    }

    /// <summary>
    /// Eraser-style tool. Each hover call lowers alpha by 0.02 and copies the colour to both the
    /// mark and its parent. Starting opaque, it takes roughly 46 calls to drop below 0.1. The
    /// parent is then destroyed, taking the mark with it.
    /// </summary>
    public void OnTool6Hover(CollisionTriggerTool tool)
    {
        SpriteRenderer mark = tool.currentCollider.GetComponent<SpriteRenderer>();
        SpriteRenderer markBase = mark.transform.parent.GetComponent<SpriteRenderer>();

        Color color = mark.color;
        color.a -= 0.02f;
        mark.color = color;
        markBase.color = color;
        if (color.a < 0.1f)
        {
            RingDesignManager.Instance.togetherParticle.transform.position = mark.transform.position;
            RingDesignManager.Instance.togetherParticle.Play();
            AudioManager.Instance.PlaySoundEffect("UI/shiny", 1f, 0f);
            Destroy(markBase.gameObject);
            m_tool6Count++;
            // The fourth mark removed hooks OnTool6Back, which sets STEP_3.
            if (m_tool6Count == 4)
            {
                tool.drager.OnTweenOverAction -= OnTool6Back;
                tool.drager.OnTweenOverAction += OnTool6Back;
                tool.startDragVoicePath = null;
            }
        }

    }

    void OnTool6Back(UGUIDrag drager)
    {
        drager.OnTweenOverAction -= OnTool6Back;
        if (!RingDesignManager.Instance.STEP_3)
        {
            RingDesignManager.Instance.STEP_3 = true;
            RingDesignManager.Instance.quanpingParticle.Play();
            RingDesignManager.Instance.CheckLevelComplete();
            AudioManager.Instance.PlaySoundEffect("UI/magic", 1f, 0f);
        }
    }

    /// <summary>
    /// Same fade pattern as tool 6 but at 0.015 per call, so an opaque mark needs about 61 calls.
    /// Only the mark itself is destroyed.
    /// </summary>
    public void onTool4Hover(CollisionTriggerTool tool)
    {
        SpriteRenderer mark = tool.currentCollider.GetComponent<SpriteRenderer>();

        Color color = mark.color;
        color.a -= 0.015f;
        mark.color = color;
        if (color.a < 0.1f)
        {
            RingDesignManager.Instance.togetherParticle.transform.position = mark.transform.position;
            RingDesignManager.Instance.togetherParticle.Play();
            AudioManager.Instance.PlaySoundEffect("UI/shiny", 1f, 0f);
            Destroy(mark.gameObject);
            m_tool4Count++;
            if (m_tool4Count == 4)
            {
                tool.drager.OnTweenOverAction -= OnTool4Back;
                tool.drager.OnTweenOverAction += OnTool4Back;
                tool.startDragVoicePath = null;
            }
        }
    }

    /// <summary>
    /// One-shot completion for tool 4, guarded by STEP_4.
    /// </summary>
    void OnTool4Back(UGUIDrag drager)
    {
        drager.OnTweenOverAction -= OnTool4Back;
        if (!RingDesignManager.Instance.STEP_4)
        {
            RingDesignManager.Instance.STEP_4 = true;
            RingDesignManager.Instance.quanpingParticle.Play();
            RingDesignManager.Instance.CheckLevelComplete();
            AudioManager.Instance.PlaySoundEffect("UI/magic", 1f, 0f);
        }
    }

    /// <summary>
    /// Drill tool. The hole index comes from the collider name's last digit, e.g. a name ending in
    /// 2 uses HoleRotation[1]. The rotation tween runs beside the sequence, not inside it. The
    /// sequence moves for 0.2 s and then holds for 1.1 s while the drill loop plays.
    /// </summary>
    public void onTool5Hover(CollisionTriggerTool tool)
    {
        tool.SetDragEnable(false);
        int index = int.Parse(tool.currentCollider.name.Substring(tool.currentCollider.name.Length - 1));

        Transform target = tool.drager.dragTarget;
        Sequence seq = DOTween.Sequence();

        target.DOLocalRotate(HoleRotation[index - 1].rotation, 0.3f);
        seq.Append(target.DOLocalMove(HoleRotation[index - 1].pos, 0.2f));
        seq.AppendInterval(1.1f);

        seq.Play();

        AudioManager.Instance.PlayMusic("lv1/Drill_01");

        tool.HideDraggingTip();
        // Fades the hole's sprite in while the drill holds.
        tool.currentCollider.GetComponent<SpriteRenderer>().DOFade(1f, 0.8f).SetDelay(0.2f);

        BlockLayer.Show("BlockLayer2");
        seq.OnComplete(() =>
        {
            AudioManager.Instance.StopMusicByPath("lv1/Drill_01");
            RingDesignManager.Instance.togetherParticle.transform.position = tool.currentCollider.transform.position;
            RingDesignManager.Instance.togetherParticle.Play();
            AudioManager.Instance.PlaySoundEffect("UI/shiny", 1f, 0f);

            tool.enabled = false;
            tool.SetDragEnable(true);
            tool.enabled = true;
            tool.drager.BackPosition();

            m_tool5Count++;
            // All five holes must be drilled before OnTool5Back is hooked.
            if (m_tool5Count == 5)
            {
                tool.drager.OnTweenOverAction -= OnTool5Back;
                tool.drager.OnTweenOverAction += OnTool5Back;
                tool.startDragVoicePath = null;
            }

            BlockLayer.Remove(0);
            // Removes the drag-tip child that has the same name as this hole.
            Destroy(tool.draggingTip.transform.Find(tool.currentCollider.name).gameObject);
            Destroy(tool.currentCollider);
        });
    }

    /// <summary>
    /// One-shot completion for tool 5, guarded by STEP_5.
    /// </summary>
    void OnTool5Back(UGUIDrag drager)
    {
        drager.OnTweenOverAction -= OnTool5Back;
        if (!RingDesignManager.Instance.STEP_5)
        {
            RingDesignManager.Instance.STEP_5 = true;
            RingDesignManager.Instance.quanpingParticle.Play();
            RingDesignManager.Instance.CheckLevelComplete();
            AudioManager.Instance.PlaySoundEffect("UI/magic", 1f, 0f);
        }
    }

    /// <summary>
    /// Centres the ring container, and after 0.25 s moves and zooms the main container for
    /// decorating.
    /// </summary>
    public void StartDecoration()
    {
        ringContainer.DOKill();
        ringContainer.DOLocalMoveX(0f, 0.3f).SetEase(Ease.OutQuart);

        container.DOKill();
        container.DOLocalMove(new Vector3(-0.07f, 1f, 0f), 0.4f).SetDelay(0.25f);
        container.DOScale(1.2f, 0.4f).SetDelay(0.25f);

    }


    public void ChangeRingColor(GameObject go)
    {
        string info = go.name.Substring(go.name.LastIndexOf("_") + 1);
        // The suffix must parse as an integer from 0 to 9, or Parse or the array index throws.
        ring.color = ringColors[int.Parse(info)];
        GamePageManager.gamePageInstance.SetSounds(m_DecoraSoundEffect);
        GamePageManager.gamePageInstance.PlayRandomSound();
        RingDesignManager.Instance.replaceParticle.transform.position = ringCare.transform.position;
        RingDesignManager.Instance.replaceParticle.Play();

        AudioManager.Instance.PlaySoundEffect("UI/Star", 1f, 0f);
    }

    public void ChangeBigDiamod(GameObject go)
    {
        // The ring setting sprite is loaded the first time any gem is chosen.
        if (ringCare.sprite == null)
        {
            StartCoroutine(LoadSpriteAndReplace("Level1/Ringcare.png", ringCare));
        }
        // The gem sprite is taken from the button's Icon image.
        bigDiamod.sprite = go.transform.Find("Icon").GetComponent<Image>().sprite;
        GamePageManager.gamePageInstance.SetSounds(m_DecoraSoundEffect);
        GamePageManager.gamePageInstance.PlayRandomSound();
        RingDesignManager.Instance.replaceParticle.transform.position = ringCare.transform.position;
        RingDesignManager.Instance.replaceParticle.Play();

        AudioManager.Instance.PlaySoundEffect("UI/Star", 1f, 0f);
    }


    public void ChangeMediumDiamod(GameObject go)
    {
        if (ringCare.sprite == null)
        {
            StartCoroutine(LoadSpriteAndReplace("Level1/Ringcare.png", ringCare));
        }
        leftmediumDiamod.sprite = go.transform.Find("Icon").GetComponent<Image>().sprite;
        // Both medium settings share one sprite.
        rightMediumDiamod.sprite = leftmediumDiamod.sprite;

        // Removes holes 2 and 4 from the ring, if they are still there, once medium gems are set.
        Transform tmp = ring.transform.Find("Hole2");
        if (tmp)
        {
            Destroy(tmp.gameObject);
        }
        tmp = ring.transform.Find("Hole4");
        if (tmp)
        {
            Destroy(tmp.gameObject);
        }
        GamePageManager.gamePageInstance.SetSounds(m_DecoraSoundEffect);
        GamePageManager.gamePageInstance.PlayRandomSound();
        RingDesignManager.Instance.replaceParticle.transform.position = ringCare.transform.position;
        RingDesignManager.Instance.replaceParticle.Play();

        AudioManager.Instance.PlaySoundEffect("UI/Star", 1f, 0f);
    }

    public void ChangeSmallDiamod(GameObject go)
    {
        if (ringCare.sprite == null)
        {
            StartCoroutine(LoadSpriteAndReplace("Level1/Ringcare.png", ringCare));
        }
        leftSmallDiamod.sprite = go.transform.Find("Icon").GetComponent<Image>().sprite;
        rightSmallDiamod.sprite = leftSmallDiamod.sprite;

        // Removes holes 1 and 5 from the ring, if they are still there, once small gems are set.
        Transform tmp = ring.transform.Find("Hole1");
        if (tmp)
        {
            Destroy(tmp.gameObject);
        }
        tmp = ring.transform.Find("Hole5");
        if (tmp)
        {
            Destroy(tmp.gameObject);
        }

        GamePageManager.gamePageInstance.SetSounds(m_DecoraSoundEffect);
        GamePageManager.gamePageInstance.PlayRandomSound();
        RingDesignManager.Instance.replaceParticle.transform.position = ringCare.transform.position;
        RingDesignManager.Instance.replaceParticle.Play();

        AudioManager.Instance.PlaySoundEffect("UI/Star", 1f, 0f);
    }
}
