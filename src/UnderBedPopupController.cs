using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// Popup that sets its background sprite from a preloaded image when it starts.
/// </summary>
public class UnderBedPopupController : BasePopUp
{
    public Image bg;
    protected override void OnStart()
    {
        base.OnStart();
        bg.sprite = loadedSprite["Level1/underBedPic.png"];
    }
   
}
