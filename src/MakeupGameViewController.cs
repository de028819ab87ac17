using DG.Tweening;
using UnityEngine;

/// <summary>
/// The makeup view: the room and Bella. It preloads the mouth pictures the lipstick popup reads, and
/// takes the popup's mouth onto Bella when the popup closes.
/// </summary>
public class MakeupGameViewController : BaseView
{
    public AudioClip bgm;
    public SpriteRenderer bg;
    public SpriteRenderer bella;
    [Header("Bella's mouth")]
    public SpriteRenderer mouthlight;
    public SpriteRenderer sticker;
    public Transform diamods;

    protected override void PreLoadComplete()
    {
        bg.sprite = loadedSprite["Level2/bg.jpg"];
        bella.sprite = loadedSprite["Level2/bella.png"];
        base.PreLoadComplete();
    }

    public void Showbella()
    {
        // Bella waits off screen to the right until the makeup starts.
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
        bella.transform.DOLocalMoveX(0, 0.6f).SetEase(Ease.OutBack);
    }

    /// <summary>
    /// Puts the popup's painted mouth, sticker and gems on Bella, and completes the lipstick step
    /// the first time.
    /// </summary>
    public void RefreshMouthStyle(MakeupLisptickPopupController popup)
    {
        // The painted canvas masks the lipstick shine, as it does in the popup.
        mouthlight.sprite = popup.mouthlight.sprite;
        mouthlight.material.SetTexture("_MaskTex", popup.lisptickPaint.renderTexture);
        sticker.sprite = popup.sticker.sprite;

        for (int i = diamods.childCount - 1; i >= 0; i--)
        {
            Destroy(diamods.GetChild(i).gameObject);
        }
        // Only gems that can still be dragged are kept; a dropped-off one has lost its SpriteDrag.
        foreach (SpriteDrag gem in popup.mouthContainer.Find("Diamods").GetComponentsInChildren<SpriteDrag>())
        {
            SpriteRenderer copy = new GameObject(gem.name).AddComponent<SpriteRenderer>();
            copy.transform.SetParent(diamods, false);
            copy.transform.localPosition = gem.transform.localPosition;
            copy.transform.localScale = gem.transform.localScale;
            copy.sprite = gem.GetComponent<SpriteRenderer>().sprite;
        }

        if (!MakeupPageManager.Instance.STEP_1)
        {
            MakeupPageManager.Instance.STEP_1 = true;
            MakeupPageManager.Instance.quanpingParticle.Play();
            AudioManager.Instance.PlaySoundEffect("UI/magic");
            MakeupPageManager.Instance.CheckLevelComplete();
        }
    }
}
