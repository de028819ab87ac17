/*
 * Drives the classroom page's menu UI with DOTween: a first tool bar and a second, scrollable bar
 * slide in and out along x, and the corner buttons drop into place when the page opens. ShowUI
 * plays the opening sequence, while ShowSecondBar and HideSecondBar swap the two bars and move one
 * chosen content panel into the second bar's scroll view. Each show or swap puts up BlockLayer
 * "BlockLayer2" and removes it in the completion callback of its last tween, so input stays
 * blocked until the bar has arrived. Every tween on a bar is preceded by DOKill(false), which
 * stops the running tween where it is, so a new slide never competes with an old one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ClassRoomUIController : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; if several instances exist, the last one awakened is kept.
    /// </summary>
    public static ClassRoomUIController Instance;

    public RectTransform m_BtnHome;
    public RectTransform m_BtnStore;
    public RectTransform m_BtnMoregame;
    public RectTransform m_BtnProgress;

    public RectTransform m_FirstBar;
    public RectTransform m_SecondBar;

    public GameObject BaghandTips;

    /// <summary>
    /// Scroll content of the second bar, looked up by path in Awake; ShowSecondBar reparents the
    /// chosen panel under it.
    /// </summary>
    RectTransform m_SecondContent;
    /// <summary>
    /// Panels that can fill the second bar, chosen by index in ShowSecondBar.
    /// </summary>
    public List<RectTransform> m_BarContentList;

    void Awake()
    {
        Instance = this;

        // The path is relative to m_SecondBar, so the scroll view must sit at
        // ScrollBar/Viewport/Content under it for ShowSecondBar to work.
        m_SecondContent = m_SecondBar.Find("ScrollBar/Viewport/Content") as RectTransform;

        // Both bars start hidden; ShowUI or ShowFirstBar reveals the first one.
        m_FirstBar.gameObject.SetActive(false);
        m_SecondBar.gameObject.SetActive(false);
    }

    public void Init()
    {

    }

    public void HideHandTip()
    {
    }

    public void ShowHandTip(Vector3 startPos, Vector3 endPos, float during)
    {

    }

    // Buying this page unlocks the advanced tools
    public void UnlockLevels()
    {
        // Passing true includes inactive children, so buttons on hidden items are unlocked too.
        ToolIconButton[] buttons = m_FirstBar.GetComponentsInChildren<ToolIconButton>(true);
        foreach (var item in buttons)
        {
            if(item.iapShopType == IapPopUp.IapShopType.Full_Level)
            {
                //Unlock advanced button
                item.Unlock(true);
            }
        }
    }

    // Page into this page
    public IEnumerator ShowUI()
    {

        // Blocks input while the bar and its items slide in; the block is removed once the last
        // item has started moving.
        BlockLayer.Show("BlockLayer2");

        m_FirstBar.gameObject.SetActive(true);
        // Children 1 to 6 are moved: child 0 is skipped and at most six are touched. Each is
        // shifted 200 units left so it can slide back in later.
        for(int i = 1; i < m_FirstBar.childCount && i < 7; i++)
        {
            RectTransform child = m_FirstBar.GetChild(i) as RectTransform;
            Vector2 childPos = child.anchoredPosition;
            childPos.x -= 200;
            child.anchoredPosition = childPos;
        }
        yield return new WaitForSeconds(0.4f);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1.0f, 0.0f);
        // Waits for the bar itself to land at x = 85 before the items follow.
        yield return m_FirstBar.DOAnchorPosX(85, 0.4f).SetEase(Ease.OutBack).WaitForCompletion();

        yield return new WaitForSeconds(0.05f);
        for (int i = 1; i < m_FirstBar.childCount && i < 7; i++)
        {
            RectTransform child = m_FirstBar.GetChild(i) as RectTransform;
            // Reads the shifted x, so adding 200 returns each item to its layout position; the 0.1
            // s wait below staggers them.
            child.DOAnchorPosX(child.anchoredPosition.x + 200, 0.25f).SetEase(Ease.OutBack);
            AudioManager.Instance.PlaySoundEffect("UI/button_common", 1.0f, 0.0f);
            yield return new WaitForSeconds(0.1f);
        }
        BlockLayer.Remove();

        // The top buttons then drop and the progress button slides in, with delays from 0.1 s to
        // 0.5 s; the sound delays match the tween delays.
        yield return new WaitForSeconds(0.25f);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1.0f, 0.0f);
        m_BtnStore.DOAnchorPosY(-55, 0.2f).SetEase(Ease.OutBack);
        m_BtnHome.DOAnchorPosY(-55, 0.2f).SetDelay(0.1f).SetEase(Ease.OutBack);
        m_BtnMoregame.DOAnchorPosY(-155, 0.2f).SetDelay(0.2f).SetEase(Ease.OutBack);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1.0f, 0.2f);
        m_BtnProgress.DOAnchorPosX(-88, 0.2f).SetDelay(0.5f).SetEase(Ease.OutBack);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1.0f, 0.5f);
    }

    // Show first bar
    public void ShowFirstBar()
    {

        BlockLayer.Show("BlockLayer2");

        m_FirstBar.gameObject.SetActive(true);

        // Stops a running hide tween where it is, without jumping to its end.
        m_FirstBar.DOKill(false);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1.0f, 0.9f);

        // Input stays blocked for the 0.9 s delay plus the 0.4 s slide, 1.3 s in all.
        m_FirstBar.DOAnchorPosX(85, 0.4f).SetDelay(0.9f).SetEase(Ease.OutBack).OnComplete(
            
            () => 
            { 
                BlockLayer.Remove(); 
            }
        );
    }

    // Hide first bar
    public void HideFirstBar()
    {
        m_FirstBar.DOKill(false);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1.0f, 0.0f);
        // Unlike the show path, this shows no input block and leaves the bar active, parked off at
        // x = -90.
        m_FirstBar.DOAnchorPosX(-90, 0.4f).SetEase(Ease.InBack);
    }

    //Show the second Bar
    public void ShowSecondBar(int barIndex)
    {
        // A missing list or an out-of-range index does nothing, and returns before any input block
        // is shown.
        if (m_BarContentList == null || barIndex < 0 || barIndex >= m_BarContentList.Count)
        {
            return;
        }

        RectTransform secondBarContent = m_BarContentList[barIndex];

        BlockLayer.Show("BlockLayer2");

        // Clear last second bar content
        ClearSecondBarContent();

        //Animate for first Bar
        m_FirstBar.DOKill(false);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1.0f, 0.4f);
        // The first bar leaves after 0.4 s and is deactivated once it is off screen, at 0.8 s.
        m_FirstBar.DOAnchorPosX(-90, 0.4f).SetDelay(0.4f).SetEase(Ease.InBack).OnComplete(
            () =>
            {
                m_FirstBar.gameObject.SetActive(false);
            }
        );

        //Assignment the second bar content
        m_SecondBar.gameObject.SetActive(true);
        secondBarContent.gameObject.SetActive(true);
        
        // SetParent keeps the world transform, so the local scale is reset to one after the move.
        secondBarContent.SetParent(m_SecondContent);
        secondBarContent.localScale = Vector3.one;
        // The panel starts half its own height up, e.g. height 600 starts at y = 300. The tween
        // below brings it to y = 0 from 1.4 s, when the second bar has arrived (1.0 s delay plus
        // 0.4 s slide).
        secondBarContent.anchoredPosition = new Vector2(0, secondBarContent.sizeDelta.y * 0.5f);
        // The scroll content takes the panel's height and is reset to the top, so the scroll range
        // fits this panel.
        m_SecondContent.sizeDelta = new Vector2(m_SecondContent.sizeDelta.x, secondBarContent.sizeDelta.y);
        m_SecondContent.anchoredPosition = Vector2.zero;

        //Animate second bar
        m_SecondBar.DOKill(false);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1.0f, 1.0f);
        m_SecondBar.DOAnchorPosX(85, 0.4f).SetDelay(1.0f).SetEase(Ease.OutBack).OnComplete(
            () =>
            {
                BlockLayer.Remove();
            }
        );

        secondBarContent.DOKill(false);
        secondBarContent.DOAnchorPosY(0, 0.75f).SetDelay(1.4f).SetEase(Ease.InOutSine);

    }

    //The click event of secondBar return icon button
    public void HideSecondBar()
    {

        // Reverses ShowSecondBar: the second bar leaves to x = -120 at 0.4 s and is deactivated,
        // the first bar returns to x = 85 from 0.9 s, and input is released at 1.3 s.
        BlockLayer.Show("BlockLayer2");

        //Animate second bar
        m_SecondBar.DOKill(false);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1.0f, 0.4f);
        m_SecondBar.DOAnchorPosX(-120, 0.4f).SetDelay(0.4f).SetEase(Ease.InBack).OnComplete(
            () =>
            {
                m_SecondBar.gameObject.SetActive(false);
            }
        );

        //Animate for first Bar
        m_FirstBar.gameObject.SetActive(true);
        m_FirstBar.DOKill(false);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1.0f, 0.9f);
        m_FirstBar.DOAnchorPosX(85, 0.4f).SetDelay(0.9f).SetEase(Ease.OutBack).OnComplete(
            () =>
            {
                BlockLayer.Remove();
            }
        );
    }

    void ClearSecondBarContent()
    {
    }

    public void ShowProgressPopup(Transform btn)
    {
        // Opens the checklist popup by its name, passing the clicked button.
        BasePopUp.Show<CheckListPopup>("ClassRoomChecklistPopup", btn);
    }
}
