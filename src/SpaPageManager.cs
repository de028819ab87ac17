/*
 * Runs the spa level as a singleton page manager, from preloading to the next-story teaser. After
 * loading, a scene lock and then a storyboard play, and closing the storyboard starts the view and
 * the UI. CheckLevelComplete watches the five step flags. When all are set, it blocks input, hides
 * the UI and hands over to the story controller, and the level view is destroyed. The story
 * controller later calls ShowLevelComplete, which saves progress and opens a present popup. Its
 * callback plays a typed teaser and then loads the map page.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public class SpaPageManager : GamePageManager
{
    public static SpaPageManager Instance;
    [Space]
    public SpaPageUIController uiController;
    public SpaPageViewController viewController;
    public SpaPageStoryController storyController;
    public RectTransform nextStory;
    public AudioClip NextStoryBgm;

    void Awake()
    {
        // Set before StartPreLoad so the other controllers can reach this manager through Instance
        // during loading.
        Instance = this;
        StartPreLoad();
    }

    protected override void Init()
    {
        uiController.Init();
        viewController.Init();
    }

    protected override void PreLoadComplete()
    {
        base.PreLoadComplete();
    }

    protected override void OnLoadingRemoved()
    {
        // The second argument is true only when ads have not been removed by in-app purchase.
        ModuleManager.Instance.EnterModule("comb1.0_core_clean_up", !PluginManager.Instance.IsAdRemovedByIAP);
        AudioManager.Instance.PlayBgMusic(bgMusic);
        // The storyboard opens only after the scene lock is dismissed, and only closing the
        // storyboard shows Bella and the UI.
        ShowSceneLock("Level5", () =>
        {
            StoryBoardPopup.ShowStoyBoard("Level5/storyBoard5.png", "storyboard/storyBoard_5.png", "lv5/lv5story", 8.5f).onCloseEvent.AddListener(() =>
            {
                viewController.ShowBella();
                uiController.StartCoroutine(uiController.ShowUI());
            });
        });
    }

    protected override void OnUnlockContents()
    {

    }

    protected override void OnUnlockLevels()
    {
        uiController.UnlockLevels();
    }

    /// <summary>
    /// Returns true only when all five steps are set; otherwise it just plays the progress
    /// animation, unless that is turned off.
    /// </summary>
    public bool CheckLevelComplete(bool showChangeAnim = true)
    {
        if (showChangeAnim)
        {
            uiController.ShowProgressChangeAnim();
        }
        if (STEP_1 && STEP_2 && STEP_3 && STEP_4 && STEP_5)
        {
            StartCoroutine(ShowAnim());
            return true;
        }
        else
        {
            return false;
        }
    }

    IEnumerator ShowAnim()
    {
        // Input is blocked for the 1.5 seconds while the buttons and bar hide, so no step can be
        // touched during the handover.
        BlockLayer.Show("BlockLayer2");
        uiController.HideBtns();
        uiController.HideFirstBar();
        yield return new WaitForSeconds(1.5f);
        BlockLayer.Remove(0);
        StartCoroutine(StartStory());
    }

    /// <summary>
    /// Public so the story controller can start it on this manager once its dialogue ends or is
    /// skipped.
    /// </summary>
    public IEnumerator ShowLevelComplete()
    {
        BlockLayer.Show("BlockLayer2");
        yield return new WaitForSeconds(0.5f);
        AudioManager.Instance.PlaySoundEffect("UI/MagicWand");
        levelfinishParticle.Play();
        // Completion is saved before the popup, so it counts even if the player leaves during the
        // teaser.
        UnlockManager.instance.SaveLvCompleteCount();
        yield return new WaitForSeconds(2f);
        BlockLayer.Remove(0);
        PresentPopupController presentPop = BasePopUp.Show<PresentPopupController>("PresentPopup");
        presentPop.callBack = () =>
        {
            StartCoroutine(ShowNextStory());
        };
    }

    IEnumerator ShowNextStory()
    {
        AudioManager.Instance.PlayBgMusic(NextStoryBgm);
        nextStory.gameObject.SetActive(true);
        nextStory.SetAsLastSibling();
        // The teaser text starts only after the backdrop has fully faded in.
        yield return nextStory.Find("Bg").GetComponent<UnityEngine.UI.Image>().DOFade(1f, .5f).WaitForCompletion();
        UnityEngine.UI.Text text = nextStory.GetComponentInChildren<UnityEngine.UI.Text>();
        yield return new WaitForSeconds(0.5f);
        AudioManager.Instance.PlayMusic("UI/Type");
        AudioManager.Instance.PlaySoundEffect("nextStory/1");
        // Each line plays a typing loop that is stopped when its text tween completes. Each wait
        // is as long as or longer than the typing time, for example 2.2 seconds of typing and then
        // 3 seconds, so the text is cleared only after it is fully shown.
        text.DOText("Next on Secret High School.", 2.2f).OnComplete(() => { AudioManager.Instance.StopMusicByPath("UI/Type"); });
        yield return new WaitForSeconds(3f);
        text.text = string.Empty;
        AudioManager.Instance.PlaySoundEffect("nextStory/Ashley8");
        AudioManager.Instance.PlayMusic("UI/Type");
        text.DOText("I can't swim! Help! Help! Help! ", 4f).OnComplete(() => { AudioManager.Instance.StopMusicByPath("UI/Type"); });
        yield return new WaitForSeconds(5f);
        text.text = string.Empty;
        AudioManager.Instance.PlaySoundEffect("nextStory/Ashley14");
        AudioManager.Instance.PlayMusic("UI/Type");
        text.DOText(" Why am I turning? ", 1f).OnComplete(() => { AudioManager.Instance.StopMusicByPath("UI/Type"); });
        yield return new WaitForSeconds(3f);
        text.text = string.Empty;
        AudioManager.Instance.PlaySoundEffect("nextStory/ashley15");
        AudioManager.Instance.PlayMusic("UI/Type");
        text.DOText("Oh,no!!!! It can't be true, it can't be true!", 5f).OnComplete(() => { AudioManager.Instance.StopMusicByPath("UI/Type"); });
        yield return new WaitForSeconds(6f);
        text.text = string.Empty;
        AudioManager.Instance.PlaySoundEffect("nextStory/Ashley17");
        AudioManager.Instance.PlayMusic("UI/Type");
        text.DOText("Who leaves a note here?", 2f).OnComplete(() => { AudioManager.Instance.StopMusicByPath("UI/Type"); });
        yield return new WaitForSeconds(3f);
        text.text = string.Empty;
        AudioManager.Instance.PlaySoundEffect("nextStory/nicolas2");
        AudioManager.Instance.PlayMusic("UI/Type");
        text.DOText("I knew your secret already, you are a vampire!", 3f).OnComplete(() => { AudioManager.Instance.StopMusicByPath("UI/Type"); });
        yield return new WaitForSeconds(6f);
        text.text = string.Empty;
        AudioManager.Instance.PlaySoundEffect("nextStory/5");
        AudioManager.Instance.PlayMusic("UI/Type");
        text.DOText("More secrets of their love story will be revealed. Stay tuned for your next app!", 5f).OnComplete(() => { AudioManager.Instance.StopMusicByPath("UI/Type"); });
        yield return new WaitForSeconds(6f);
        // The teaser ends by leaving for the map page; nothing returns to this level afterwards.
        Loading.Create("MapPage");
    }

    IEnumerator StartStory()
    {
        yield return new WaitForSeconds(1f);
        // The story view is shown by scaling it from its hidden scale to full size.
        storyController.transform.localScale = Vector3.one;
        BlockLayer.Show("BlockLayer2");
        // The story animation may start only after its assets are preloaded, so input stays
        // blocked until this handler runs.
        storyController.OnPreloaded += () =>
        {
            BlockLayer.Remove(0);
            storyController.StartCoroutine(storyController.ShowAnim());
        };
        storyController.StartPreLoad();
        viewController.gameObject.transform.DOLocalMoveX(-15, 0.5f);
        Destroy(viewController.gameObject);
        // The level's loaded assets are released here, since the story controller loads its own.
        DestroyLoaded();
    }
}
