using System.Collections;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// The ring level's toolbars: the first bar holds the tools, the second bar hosts one panel at a time
/// (the ring styles, then the decorations), and the progress bar shows the polishing.
/// </summary>
public class RingDesignUIController : MonoBehaviour
{
    public RectTransform firstBar;
    public RectTransform secondBar;
    public RectTransform ringStyleIcons;
    public RectTransform decorationIcons;
    public ProgressBar proBar;
    public Transform handTip;

    RectTransform m_SecondContent;

    void Awake()
    {
        // ShowSecondBar reparents the chosen panel under the second bar's scroll content.
        m_SecondContent = secondBar.Find("ScrollBar/Viewport/Content") as RectTransform;
    }

    public IEnumerator ShowUI()
    {
        BlockLayer.Show("BlockLayer2");
        firstBar.gameObject.SetActive(true);
        proBar.gameObject.SetActive(true);
        yield return new WaitForSeconds(0.4f);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
        (proBar.transform as RectTransform).DOAnchorPosY(300, 0.4f).SetEase(Ease.OutBack);
        yield return firstBar.DOAnchorPosX(85, 0.4f).SetEase(Ease.OutBack).WaitForCompletion();
        BlockLayer.Remove();
    }

    public void HideProgressBar()
    {
        (proBar.transform as RectTransform).DOAnchorPosY(450, 0.4f).SetDelay(0.5f).SetEase(Ease.InBack).OnComplete(() =>
        {
            proBar.gameObject.SetActive(false);
        });
    }

    public void HideFirstBar()
    {
        firstBar.DOKill(false);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
        firstBar.DOAnchorPosX(-90, 0.4f).SetEase(Ease.InBack).OnComplete(() =>
        {
            firstBar.gameObject.SetActive(false);
        });
    }

    public void ShowSecondBar(RectTransform bar)
    {
        BlockLayer.Show("BlockLayer2");
        ClearSecondBarContent();
        // The first bar leaves after 0.4 s and the second bar comes in at 1 s.
        firstBar.DOKill(false);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, 0.4f);
        firstBar.DOAnchorPosX(-90, 0.4f).SetDelay(0.4f).SetEase(Ease.InBack).OnComplete(() =>
        {
            firstBar.gameObject.SetActive(false);
        });

        secondBar.gameObject.SetActive(true);
        bar.gameObject.SetActive(true);
        bar.SetParent(m_SecondContent);
        bar.localScale = Vector3.one;
        bar.anchoredPosition = new Vector2(0, bar.sizeDelta.y * 0.5f);
        m_SecondContent.sizeDelta = new Vector2(m_SecondContent.sizeDelta.x, bar.sizeDelta.y);
        m_SecondContent.anchoredPosition = Vector2.zero;

        secondBar.DOKill(false);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, 1f);
        secondBar.DOAnchorPosX(85, 0.4f).SetDelay(1).SetEase(Ease.OutBack).OnComplete(() =>
        {
            BlockLayer.Remove();
        });
        bar.DOAnchorPosY(0, 0.75f).SetDelay(1.4f).SetEase(Ease.InOutSine);
    }

    /// <summary>
    /// The second bar's return button: the second bar leaves and the tools come back.
    /// </summary>
    public void HideSecondBar()
    {
        BlockLayer.Show("BlockLayer2");
        secondBar.DOKill(false);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, 0.4f);
        secondBar.DOAnchorPosX(-120, 0.4f).SetDelay(0.4f).SetEase(Ease.InBack).OnComplete(() =>
        {
            secondBar.gameObject.SetActive(false);
        });
        firstBar.gameObject.SetActive(true);
        firstBar.DOKill(false);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, 0.9f);
        firstBar.DOAnchorPosX(85, 0.4f).SetDelay(0.9f).SetEase(Ease.OutBack).OnComplete(() =>
        {
            BlockLayer.Remove();
        });
    }

    /// <summary>
    /// The second bar leaves, for the ending.
    /// </summary>
    public void HideUI()
    {
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
        secondBar.DOKill(false);
        secondBar.DOAnchorPosX(-120, 0.4f).SetEase(Ease.InBack).OnComplete(() =>
        {
            secondBar.gameObject.SetActive(false);
        });
    }

    void ClearSecondBarContent()
    {
        if (m_SecondContent.childCount > 0)
        {
            RectTransform bar = m_SecondContent.GetChild(0) as RectTransform;
            bar.SetParent(transform);
            bar.anchoredPosition = new Vector2(2000, 2000);
            bar.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The hand moves from startPos to endPos three times, then hides.
    /// </summary>
    public void ShowHandTip(Vector3 startPos, Vector3 endPos)
    {
        handTip.DOKill();
        handTip.gameObject.SetActive(true);
        handTip.position = startPos;
        handTip.DOMove(endPos, 1f).SetLoops(3).OnComplete(() =>
        {
            handTip.gameObject.SetActive(false);
        });
    }
}
