using UnityEngine;

public class MakeupGameViewController : BaseView
{
    public AudioClip bgm;

    public void Showbella()
    {
    }

    public void RefreshMouthStyle(MakeupLisptickPopupController popup)
    {
    }
}
