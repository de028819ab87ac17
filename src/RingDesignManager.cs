using System.Collections;
using UnityEngine;

/// <summary>
/// Drives the ring design level: the vampire intro, the ring tools, the five-step check, the
/// decoration and Bella turning back to human.
/// </summary>
public class RingDesignManager : GamePageManager
{
    public static RingDesignManager Instance;

    [Space]
    public RingDesignUIController uiController;
    public MakeupStoryViewController storyViewController;
    public RingDesignViewController ringViewController;
    public ParticleSystem replaceParticle;
    [HideInInspector]
    public bool IsLevelComplete;

    void Awake()
    {
        Instance = this;
        ringViewController.StartPreLoad();
    }

    protected override void Init()
    {
        storyViewController.Init();
        ringViewController.Init();
    }

    protected override void OnLoadingRemoved()
    {
        ModuleManager.Instance.EnterModule("comb1.0_core_ring_design", !PluginManager.Instance.IsAdRemovedByIAP);
        AudioManager.Instance.PlayBgMusic(bgMusic, true, 0.9f);
        // The intro starts once the lock is passed and the story's pictures are loaded.
        ShowSceneLock("Level1", () =>
        {
            storyViewController.OnPreloaded += storyViewController.StartGame;
            storyViewController.StartPreLoad();
        });
    }

    public void StartMakeUpRing()
    {
        ringViewController.Show();
        uiController.StartCoroutine(uiController.ShowUI());
    }

    /// <summary>
    /// Called by each step when it is set; the last one starts the decoration.
    /// </summary>
    public bool CheckLevelComplete()
    {
        if (STEP_1 && STEP_2 && STEP_3 && STEP_4 && STEP_5)
        {
            IsLevelComplete = true;
            ringViewController.StartDecoration();
            uiController.ShowSecondBar(uiController.decorationIcons);
            return true;
        }
        return false;
    }

    /// <summary>
    /// The decoration bar's done button: Bella turns back to human.
    /// </summary>
    public void OnClickDone()
    {
        AudioManager.Instance.PlaySoundEffect("UI/button_common");
        uiController.HideUI();
        storyViewController.PlayBellaChangTohuma();
    }

    public IEnumerator ShowLevelComplete()
    {
        // Only raises the unlocked map level, never lowers it when replaying.
        if (UnlockManager.instance.GetUnlockMapLevel() < 2)
        {
            sharedData["UnlockedMap"] = 2;
            UnlockManager.instance.SetMapLevel(2);
        }
        UnlockManager.instance.SaveLvCompleteCount();
        AudioManager.Instance.PlaySoundEffect("UI/MagicWand");
        levelfinishParticle.Play();
        BlockLayer.Show("BlockLayer2");
        yield return new WaitForSeconds(2f);
        BlockLayer.Remove();

        BasePopUp.Show<PresentPopupController>("PresentPopup");
    }
}
