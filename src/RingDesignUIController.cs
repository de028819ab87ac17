using UnityEngine;

public class RingDesignUIController : MonoBehaviour
{
    public RectTransform firstBar;
    public RectTransform ringStyleIcons;
    public ProgressBar proBar;

    public void HideProgressBar()
    {
    }

    public void HideFirstBar()
    {
    }

    public void ShowSecondBar(RectTransform bar)
    {
    }

    public void ShowHandTip(Vector3 startPos, Vector3 endPos)
    {
    }
}
