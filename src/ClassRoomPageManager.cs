/*
 * Coordinates the classroom page. After loading, it shows the scene lock and then the storyboard,
 * and closing the storyboard starts the game. The game controller's preload then feeds in sprites
 * and a character texture, and the UI appears once preloading finishes. When all five STEP flags
 * are set, it raises the unlocked map level to 4, plays completion effects and opens the present
 * popup.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ClassRoomPageManager : GamePageManager
{
    public static ClassRoomPageManager Instance;

    [Space]
    public ClassRoomUIController m_UiController;
    public ClassRoomGameController m_GameController;
    public ClassRoomStoryController m_StoryController;
    public SpriteRenderer Bg, TimeTable;
    public Material CharactorMat;
    /// <summary>
    /// Character texture as it was before PreLoadComplete replaced it; OnDisable puts it back.
    /// </summary>
    Texture CacheMat;
    void Awake()
    {
        Instance = this;
    }

    protected override void Init()
    {
        // The story controller is initialised only when it is active and enabled.
        if (m_StoryController.isActiveAndEnabled) { m_StoryController.Init(); }
        m_UiController.Init();
    }

    protected override void OnLoadingRemoved()
    {
        ModuleManager.Instance.EnterModule(
            "comb1.0_core_classroom",
            !PluginManager.Instance.IsAdRemovedByIAP
            );
        // Callback chain: the scene lock's callback shows the storyboard, and closing the
        // storyboard calls StartGame.
        ShowSceneLock("Level3", delegate {
            StoryBoardPopup.ShowStoyBoard("Level3/storyboard.png", "storyboard/storyBoard_3.png", "lv3/lv3story", 6.8f).onCloseEvent.AddListener(() => {
                StartGame();
            });
        });
    }

    protected override void OnUnlockLevels()
    {
        base.OnUnlockLevels();
        m_UiController.UnlockLevels();
    }

    public void StartGame()
    {
        AudioManager.Instance.PlayBgMusic(m_GameController.m_BackgroundMusic, true, 0.9f);
        // Subscribed before StartPreLoad, so the handler is in place when preloading completes;
        // each StartGame call adds another handler.
        m_GameController.OnPreloaded += delegate
        {
            m_UiController.StartCoroutine(m_UiController.ShowUI());
        };
        m_GameController.StartPreLoad();
    }

    protected override void PreLoadComplete()
    {
        Bg.sprite = loadedSprite["Level3/bg.jpg"];
        TimeTable.sprite = loadedSprite["Level3/kechengbiao2.png"];
        // Cached before being overwritten so it can be restored later.
        CacheMat = CharactorMat.mainTexture;
        CharactorMat.mainTexture = loadedTexture2D["Level3/qianshou.png"];
        base.PreLoadComplete();
    }

    /// <summary>
    /// 检查升级
    /// </summary>
    public bool CheckLevelComplete(bool showChangeAnim = true)
    {
        // Callers set their own flag first, so the last task to finish triggers the completion
        // coroutine.
        if (STEP_1&&STEP_2&&STEP_3&&STEP_4&&STEP_5)
        {
            StartCoroutine(ShowLevelComplete());
            return true;
        }
        else
        {
            return false;
        }
    }

    void OnDisable()
    {
        if (CacheMat)
        {
            CharactorMat.mainTexture = CacheMat;
        }
    }

    IEnumerator ShowLevelComplete()
    {
        // Only raises the level, so a player who has already unlocked further maps keeps that
        // progress.
        if (UnlockManager.instance.GetUnlockMapLevel() < 4)
        {
            sharedData["UnlockedMap"] = 4;
            UnlockManager.instance.SetMapLevel(4);
        }
        UnlockManager.instance.SaveLvCompleteCount();
        AudioManager.Instance.PlaySoundEffect("UI/MagicWand", 1f);
        levelfinishParticle.Play();
        // The block layer stays up for the 2 s of effects and is removed before the popup opens.
        BlockLayer.Show("BlockLayer2");
        yield return new WaitForSeconds(2f);
        BlockLayer.Remove(0);

        BasePopUp.Show<PresentPopupController>("PresentPopup", null);
    }
}
