using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// Popup offering two choices. Each button records its choice, disables itself and closes the
/// popup. Callers read the result through currentClickItem. The under-bed choice is also stored on
/// MakeupPageManager's story controller, so its button starts disabled when the popup opens again.
/// </summary>
public class RingSelectPopupController : BasePopUp
{
    public enum ClickItem
    {
        Close,
        OnTable,
        UnderBed
    }
    /// <summary>
    /// Stays Close, the enum's first value, until one of the buttons is clicked.
    /// </summary>
    ClickItem m_ClickItem;
    public ClickItem currentClickItem { get { return m_ClickItem; } }

    public Image bg, txt;
    public Button onTable, underBed;
    protected override void OnStart()
    {
        base.OnStart();
        bg.sprite = loadedSprite["comm/box/bg.png"];
        txt.sprite = loadedSprite["Level1/ringpopup/text.png"];
        onTable.GetComponent<Image>().sprite = loadedSprite["Level1/ringpopup/ontableBtn.png"];
        underBed.GetComponent<Image>().sprite = loadedSprite["Level1/ringpopup/underBed.png"];
        // Reads the flag set by OnClickUnderBed, so that choice cannot be picked twice.
        if(MakeupPageManager.Instance.storyViewController.clickedUnderBed)
        {
            underBed.interactable = false;
        }
    }
    protected override void OnShow()
    {
        base.OnShow();
    }
    public void OnClickOnTable()
    {
        // Clicks are ignored while this component is disabled.
        if (enabled)
        {
            m_ClickItem = ClickItem.OnTable;
            onTable.interactable = false;
            Close();
        }
    }
    public void OnClickUnderBed()
    {
        if (enabled)
        {
            m_ClickItem = ClickItem.UnderBed;
            MakeupPageManager.Instance.storyViewController.clickedUnderBed = true;
            underBed.interactable = false;
            Close();
        }
    }
}
