using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The level's progress bar: progress (0 to 1) is the fill of its image.
/// </summary>
public class ProgressBar : MonoBehaviour
{
    public Image fill;

    public float progress
    {
        get { return fill.fillAmount; }
        set { fill.fillAmount = value; }
    }
}
