using UnityEngine;

public class ProgressBar : MonoBehaviour
{
    public float progress;
}
