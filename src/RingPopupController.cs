/*
 * A popup that Awake publishes as the static Instance, replacing any earlier one.
 */
using UnityEngine;

public class RingPopupController : BasePopUp
{
    public static RingPopupController Instance;

    [HideInInspector]
    public bool isComplete;

    void Awake()
    {
        Instance = this;
    }

    public void ShowOnElla()
    {
    }
}
