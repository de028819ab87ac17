/*
 * Drives the makeup level page. On Awake it sets the static Instance and starts the game view's
 * preload. When loading ends, it enters the module, shows the scene lock and then the story board,
 * and closing the board calls StartMakeup. StartMakeup replaces the story view with the game view,
 * UI and ring. CheckLevelComplete can be called after each step: once all five inherited step
 * flags are set, it runs the completion sequence and opens the present popup.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MakeupPageManager : GamePageManager
{
    public static MakeupPageManager Instance;
    [Space]
    public MakeupUIController uiController;
    public MakeupGameViewController gameViewController;
    public MakeupStoryViewController storyViewController;
    public ParticleSystem ringParticle;
    // Use this for initialization
    void Awake()
    {
        Instance = this;
        gameViewController.StartPreLoad();
    }
    protected override void Init()
    {
    }

    public void DFPAdsCompleteCallback(int adsType)
    {
    }
    protected override void OnLoadingRemoved()
    {
        // The second argument is true unless ads were removed by purchase.
        ModuleManager.Instance.EnterModule("comb1.0_core_makeup", !PluginManager.Instance.IsAdRemovedByIAP);

        ShowSceneLock("Level2", () =>
        {
            StoryBoardPopup.ShowStoyBoard("Level2/storyboard.png", "storyboard/storyBoard_2.png", "lv2/lv2story", 5.5f, null)
            .onCloseEvent.AddListener(() =>
            {
                StartMakeup();
            });
        });
    }

    public void StartMakeup()
    {
        // The story view is destroyed outright, so StartMakeup can only run once per scene load.
        Destroy(storyViewController.gameObject);
        BlockLayer.Show("BlockLayer2");
        AudioManager.Instance.PlayBgMusic(gameViewController.bgm, true, 0.9f);
        gameViewController.gameObject.SetActive(true);
        BlockLayer.Remove();
        gameViewController.Showbella();
        uiController.StartCoroutine(uiController.ShowUI());
        if (RingPopupController.Instance)
        {
            RingPopupController.Instance.ShowOnElla();
        }
        gameViewController.StartPreLoad();
    }
    void Make()
    {


    }

    protected override void OnUnlockContents()
    {
        uiController.UnlockToolsAndDecoras();
    }
    protected override void OnUnlockLevels()
    {
        uiController.UnlockLevels();
    }

    /// <summary>
    /// 接口：检查关卡是否完成
    /// </summary>
    /// <param name="showChangeAnim">是否有过程的动画</param>
    public bool CheckLevelComplete(bool showChangeAnim = true)
    {
        if (showChangeAnim)
        {
            uiController.ShowProgressChangeAnim();
        }
        // The five step flags come from the base class; all must be true before completion starts,
        // and only then does the method return true.
        if (STEP_1 && STEP_2 && STEP_3 && STEP_4 && STEP_5)
        {
            StartCoroutine(ShowLevelComplete());
            return true;
        }
        return false;
    }
    IEnumerator ShowLevelComplete()
    {
        // The unlocked map level is raised to 3 only if it is below 3, so a player further ahead
        // is not set back.
        if (UnlockManager.instance.GetUnlockMapLevel() < 3)
        {
            BasePageManager.sharedData["UnlockedMap"] = 3;
            UnlockManager.instance.SetMapLevel(3);
        }
        UnlockManager.instance.SaveLvCompleteCount();
        AudioManager.Instance.PlaySoundEffect("UI/MagicWand");
        levelfinishParticle.Play();
        // Input stays blocked for the 2 s particle effect before the present popup opens.
        BlockLayer.Show("BlockLayer2");
        yield return new WaitForSeconds(2);
        BlockLayer.Remove();

        BasePopUp.Show<PresentPopupController>("PresentPopup");
    }
}
