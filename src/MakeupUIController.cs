using UnityEngine;

/// <summary>
/// Drives the makeup toolbar: the first bar of tools slides in with the corner buttons, and the
/// lipstick tool opens its popup.
/// </summary>
public class MakeupUIController : LevelUIController
{
    void Awake()
    {
        // Hidden until ShowUI brings it in.
        firstBar.gameObject.SetActive(false);
    }

    public void UnlockToolsAndDecoras()
    {
        // Includes inactive children, so tools on the hidden bar are unlocked too.
        foreach (ToolIconButton tool in firstBar.GetComponentsInChildren<ToolIconButton>(true))
        {
            tool.Unlock(false);
        }
    }

    public void ShowLisptickPopup(Transform btn)
    {
        BasePopUp.Show<MakeupLisptickPopupController>("MakeupLisptickPopup", btn);
    }
}
