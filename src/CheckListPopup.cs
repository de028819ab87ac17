using UnityEngine;

/// <summary>
/// The level's progress: child "Step1" to "Step5" each shows its "Done" mark when that step is set.
/// </summary>
public class CheckListPopup : BasePopUp
{
    protected override void OnStart()
    {
        base.OnStart();
        GamePageManager page = GamePageManager.gamePageInstance;
        bool[] steps = { page.STEP_1, page.STEP_2, page.STEP_3, page.STEP_4, page.STEP_5 };
        for (int i = 0; i < steps.Length; i++)
        {
            transform.Find("Steps/Step" + (i + 1) + "/Done").gameObject.SetActive(steps[i]);
        }
    }
}
