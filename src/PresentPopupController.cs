using System;

/// <summary>
/// The reward at the end of a level. Closing it runs callBack, or with none goes back to the map.
/// </summary>
public class PresentPopupController : BasePopUp
{
    public Action callBack;

    protected override void OnClose()
    {
        base.OnClose();
        if (callBack != null)
        {
            callBack();
        }
        else
        {
            Loading.Create("MapPage");
        }
    }
}
