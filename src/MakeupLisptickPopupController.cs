/*
 * Runs a mouth makeup popup with three tool bars: lipstick painting, stickers and gems. One bar at
 * a time is shown in secondContent. ShowSecondBar parks the current bar and slides the chosen one
 * in. That choice also decides whether Update sends mouse input to the RenderTexturePainter and
 * whether the colliders under mouthContainer respond. ChangeLipstickColor and ChangeMouthSticker
 * read the suffix after the last underscore in the given GameObject's name, while AddDiamod copies
 * the sprite of that object's child named Icon. OnStart wires the painter to textures loaded by
 * the game view, and OnClose hands the popup to that view's RefreshMouthStyle.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class MakeupLisptickPopupController : BasePopUp
{
    [Space]
    public Transform mouthContainer;
    public RectTransform secondContent;
    public RectTransform lisptickIcon, stickercolorIcons, tiezhiIcons;
    public RenderTexturePainter lisptickPaint;
    public Image head;
    public SpriteRenderer mouthlight, sticker;
    public Material diamodSpriteMat;
    public RectTransform handTip;
    /// <summary>
    /// Pen colours for DrawLine mode, indexed by the number parsed from a colour item's name. There
    /// are 30 entries, so indices 0 to 29 are valid, and any other number makes the lookup in
    /// ChangeLipstickColor throw.
    /// </summary>
    Color32[] listickColors = new Color32[]{
        new Color32(192, 61, 255, 255),
        new Color32(101, 61, 255, 255),
        new Color32(61, 114, 255, 255),
        new Color32(61, 185, 255, 255),
        new Color32(61, 255, 247, 255),
        new Color32(61, 255, 166, 255),
        new Color32(61, 255, 82, 255),
        new Color32(153, 255, 61, 255),
        new Color32(246, 255, 61, 255),
        new Color32(255, 212, 61, 255),
        new Color32(255, 160, 61, 255),
        new Color32(255, 115, 61, 255),
        new Color32(255, 61, 84, 255),
        new Color32(255, 61, 154, 255),
        new Color32(255, 61, 224, 255),
        new Color32(164, 255, 165, 255),
        new Color32(255, 251, 164, 255),
        new Color32(255, 169, 164, 255),
        new Color32(255, 164, 219, 255),
        new Color32(213, 164, 255, 255),
        new Color32(164, 215, 255, 255),
        new Color32(164, 255, 254, 255),
        new Color32(10, 178, 74, 255),
        new Color32(158, 178, 10, 255),
        new Color32(178, 21, 10, 255),
        new Color32(178, 10, 135, 255),
        new Color32(10, 10, 178, 255),
        new Color32(0, 109, 193, 255),
        new Color32(219, 219, 219, 255),
        new Color32(0, 135, 123, 255),
    };
    private void Awake()
    {
        // All three bars start hidden under the popup; OnShow brings in the lipstick bar first
        // through ShowSecondBar.
        lisptickIcon.gameObject.SetActive(false);
        stickercolorIcons.gameObject.SetActive(false);
        tiezhiIcons.gameObject.SetActive(false);
    }
    protected override System.Collections.IEnumerator Start()
    {
        // The game view is kept in checkViewLoaded because OnStart reads the mouth mask texture
        // and the shadow sprite from that view's loaded assets, while the head sprite comes from
        // the popup's own loadedSprite.
        checkViewLoaded = MakeupPageManager.Instance.gameViewController;
        return base.Start();
    }

    protected override void OnUnlockContents()
    {
        UnlockToolIcons(lisptickIcon);
        UnlockToolIcons(stickercolorIcons);
        UnlockToolIcons(tiezhiIcons);
    }
    protected override void OnStart()
    {
        base.OnStart();
        lisptickPaint.maskTexture = checkViewLoaded.loadedTexture2D["Level2/mouthpopup/mouscecolor.png"];
        // Painting starts in colourful mode, the same mode a colour item with suffix -1 selects.
        lisptickPaint.paintType = RenderTexturePainter.PaintType.DrawColorfulLine;
        lisptickPaint.Init();
        // The render texture the painter draws into becomes the _MaskTex of the mouthlight
        // sprite's material; it is read only after Init has run.
        mouthlight.material.SetTexture("_MaskTex", lisptickPaint.renderTexture);
        // Sets the canvas material's source blend factor to Unity's BlendMode.One, cast to float
        // for the shader property.
        lisptickPaint.canvasMat.SetFloat("_BlendSrc", (float)UnityEngine.Rendering.BlendMode.One);
        head.sprite = loadedSprite["Level2/mouthpopup/mousewindow.png"];
        mouthlight.sprite = checkViewLoaded.loadedSprite["Level2/mouthpopup/mousecolorshadow.png"];
        GamePageManager.gamePageInstance.ResetSoundRandCount();
    }
    protected override void OnShow()
    {
        base.OnShow();
        ShowSecondBar(lisptickIcon);
    }
    public void ShowSecondBar(RectTransform bar)
    {
        // The previous bar is parked before the new one is parented, so calls through here leave
        // at most one child in secondContent; ClearSecondBarContent and Update rely on that child
        // being at index 0.
        ClearSecondBarContent();
        bar.gameObject.SetActive(true);
        bar.SetParent(secondContent);
        bar.localScale = Vector3.one;
        // The bar starts shifted right by 30% of its width and slides to x = 0; a bar 1000 wide
        // starts at x = 300 and eases back over 1 s after a 0.1 s delay.
        bar.anchoredPosition = new Vector2(bar.sizeDelta.x * 0.3f, 0);
        secondContent.sizeDelta = new Vector2(bar.sizeDelta.x, secondContent.sizeDelta.y);
        secondContent.anchoredPosition = Vector2.zero;
        // Kills any slide still running on this bar so that a quick reselect does not stack two
        // tweens.
        bar.DOKill();
        bar.DOAnchorPosX(0, 1, false).SetDelay(0.1f).SetEase(Ease.OutBack);
        if (bar == lisptickIcon)
        {
            // While the lipstick bar is up, every Collider2D under mouthContainer, inactive ones
            // included, is disabled, so stickers and gems cannot be clicked or dragged during
            // painting.
            foreach (var item in mouthContainer.GetComponentsInChildren<Collider2D>(true))
            {
                item.enabled = false;//禁用按钮
            }
            if (handTip)
            {
                handTip.gameObject.SetActive(true);
                // The hint moves 50 right and 90 up over 0.85 s, four times (about 3.4 s), and
                // then destroys itself. Once destroyed, the Unity null check on handTip fails, so
                // the hint appears at most once.
                handTip.DOAnchorPos(handTip.anchoredPosition + new Vector2(50, 90), 0.85f).SetLoops(4).OnComplete(() =>
                {
                    Destroy(handTip.gameObject);
                });
            }
        }
        else
        {
            // Any other bar turns the mouth colliders back on and removes the hint at once if it
            // still exists.
            foreach (var item in mouthContainer.GetComponentsInChildren<Collider2D>(true))
            {
                item.enabled = true;//启用按钮
            }
            if (handTip)
            {
                Destroy(handTip.gameObject);
            }
        }
    }
    private void ClearSecondBarContent()
    {
        if (secondContent.childCount != 0)
        {
            // Only the first child is handled; it is returned to the popup root, moved to (2000,
            // 2000) and deactivated, ready for ShowSecondBar to reuse.
            RectTransform bar = secondContent.GetChild(0) as RectTransform;
            bar.SetParent(transform);
            bar.anchoredPosition = new Vector2(2000, 2000);
            bar.gameObject.SetActive(false);
        }
    }

    void Update()
    {
        // Painting only happens when no purchase popup exists and the lipstick bar is the bar
        // currently in secondContent.
        if (IapPopUp.Instance == null && secondContent.childCount > 0 && secondContent.GetChild(0) == lisptickIcon)//只能在主界面绘制
        {
            // While the button is held, each frame passes the screen position to Drawing. On the
            // release frame GetMouseButton is false and GetMouseButtonUp is true, so EndDraw
            // closes the stroke.
            if (Input.GetMouseButton(0))
            {
                lisptickPaint.Drawing(Input.mousePosition);
            }
            else if (Input.GetMouseButtonUp(0))
            {
                lisptickPaint.EndDraw();
            }
        }
    }

    public void ChangeMouthSticker(GameObject go)
    {
        // For a name such as "btn_3" this gives "3" and the path mousebilibili_3.png. A name with
        // no underscore gives LastIndexOf -1, so the whole name is used.
        string index = go.name.Substring(go.name.LastIndexOf("_") + 1);
        string path = "Level2/mouthpopup/stick/mousebilibili_" + index + ".png";
        StartCoroutine(LoadSpriteAndReplace(path, sticker));
        // Each handler re-registers the same four praise clips before picking one at random.
        GamePageManager.gamePageInstance.SetSounds(new string[] { "lv2/good_job", "lv2/perfect", "lv2/great", "lv2/sparkling" });
        GamePageManager.gamePageInstance.PlayRandomSound();
    }

    public void ChangeLipstickColor(GameObject go)
    {
        string index = go.name.Substring(go.name.LastIndexOf("_") + 1);
        // The suffix -1 switches back to colourful drawing and keeps the last penColor. Any other
        // suffix is parsed as an index into listickColors; "4" selects the fifth entry.
        if (index == "-1")
            lisptickPaint.paintType = RenderTexturePainter.PaintType.DrawColorfulLine;
        else
        {
            lisptickPaint.paintType = RenderTexturePainter.PaintType.DrawLine;
            lisptickPaint.penColor = listickColors[int.Parse(index)];
        }
        GamePageManager.gamePageInstance.SetSounds(new string[] { "lv2/good_job", "lv2/perfect", "lv2/great", "lv2/sparkling" });
        GamePageManager.gamePageInstance.PlayRandomSound();
    }

    public void AddDiamod(GameObject go)
    {
        Transform content = mouthContainer.Find("Diamods");
        // At most 20 gems can sit under the Diamods child of mouthContainer; any further calls add
        // nothing and play no sound.
        if (content.childCount < 20)
        {
            Image image = go.transform.Find("Icon").GetComponent<Image>();
            GameObject gem = new GameObject(image.sprite.name);
            gem.transform.parent = content;
            // A new gem appears slightly above the container origin at 0.3 scale, on the UI
            // sorting layer, and carries a trigger BoxCollider2D and a SpriteDrag.
            gem.transform.localPosition = new Vector3(0, 0.6f, 0);
            gem.transform.localScale = Vector3.one * 0.3f;
            SpriteRenderer sprite = gem.AddComponent<SpriteRenderer>();
            sprite.sprite = image.sprite;
            sprite.sortingLayerName = "UI";
            sprite.sortingOrder = 5;
            BoxCollider2D box = gem.AddComponent<BoxCollider2D>();
            box.isTrigger = true;
            SpriteDrag drager = gem.AddComponent<SpriteDrag>();
            drager.dragCheckUGUI = false;
            drager.dragOffsetZ = -1;
            drager.isDragOriginPoint = true;
            drager.dragOffset = new Vector2(-0.25f, 0.25f);
            drager.OnEndDragAction += (SpriteDrag obj) =>
            {
                obj.transform.localScale = Vector3.one * 0.5f;
                // Any collider on the UI layer under the gem's position counts as a valid drop. A
                // new GameObject starts on the Default layer, so the gem's own collider does not
                // match.
                Collider2D[] results = Physics2D.OverlapPointAll(obj.transform.position, 1 << LayerMask.NameToLayer("UI"));
                if (results == null || results.Length == 0)
                {
                    Transform gemTransform = obj.transform;
                    // A drop on nothing first removes the SpriteDrag component so the gem can no
                    // longer be grabbed, then shrinks it to zero over 0.5 s and destroys the whole
                    // object.
                    Destroy(obj);
                    gemTransform.DOScale(Vector3.zero, 0.5f).SetEase(Ease.InBack).OnComplete(() =>
                    {
                        Destroy(gemTransform.gameObject);
                    });
                }
            };
            drager.OnDragAction += (SpriteDrag obj) =>
            {
                Collider2D[] results = Physics2D.OverlapPointAll(obj.transform.position, 1 << LayerMask.NameToLayer("UI"));
                if (results == null || results.Length == 0)
                {
                    // Off the mouth the scale wobbles by up to 0.1 around its dragged size as a
                    // signal that the drop will be lost.
                    float wobble = Mathf.Sin(Time.frameCount) * 0.1f;
                    drager.transform.localScale = Vector3.one * 0.5f + new Vector3(wobble, wobble, 0);
                }
                else
                {
                    // Over a valid target the gem holds the steady 0.5 scale it keeps after a
                    // drop.
                    obj.transform.localScale = Vector3.one * 0.5f;
                }
            };
            GamePageManager.gamePageInstance.SetSounds(new string[] { "lv2/good_job", "lv2/perfect", "lv2/great", "lv2/sparkling" });
            GamePageManager.gamePageInstance.PlayRandomSound();
        }
    }

    protected override void OnClose()
    {
        base.OnClose();
        GamePageManager.gamePageInstance.ResetSoundRandCount();
        // After the base close and the sound-counter reset, the popup passes itself to the game
        // view's RefreshMouthStyle.
        MakeupPageManager.Instance.gameViewController.RefreshMouthStyle(this);
    }
}
