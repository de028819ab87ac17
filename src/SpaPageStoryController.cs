/*
 * Plays the spa story cutscene after the level is cleared: a Spine animation with timed left and
 * right dialogue lines. PreLoadComplete swaps preloaded textures into the story and sleep
 * materials, keeps their old textures, and OnDisable restores them. The cutscene ends either
 * through the talk UI's next button or through the skip button. Both paths remove the dialogue and
 * start ShowLevelComplete on SpaPageManager.
 */
using DG.Tweening;
using Spine.Unity;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class SpaPageStoryController : BaseView
{
    public Material storyMat;
    /// <summary>
    /// Texture that storyMat held before the swap; OnDisable puts it back.
    /// </summary>
    private Texture m_storyTex;
    public SkeletonAnimation anim;
    public TalkUIController talkUIController;
    public AudioClip bgm;
    public Transform btnSkip;

    public Material SleepMat1;
    private Texture SleepText1, SleepText2;

    private void Awake()
    {

    }

    protected override void PreLoadComplete()
    {
        base.PreLoadComplete();
        // storyMat is optional and is swapped only when set, but SleepMat1 must be assigned.
        if (storyMat)
        {
            m_storyTex = storyMat.mainTexture;
            storyMat.mainTexture = loadedTexture2D["Level_Spa/LV6.png"];
        }
        SleepText1 = SleepMat1.mainTexture;
        SleepMat1.mainTexture = loadedTexture2D["Level_Spa/sleep.png"];
    }

    void OnDisable()
    {
        if (m_storyTex && storyMat)
        {
            storyMat.mainTexture = m_storyTex;
        }
        if (SleepText1 && SleepMat1)
        {
            SleepMat1.mainTexture = SleepText1;
        }
    }

    public IEnumerator ShowAnim()
    {
        transform.DOLocalMoveX(0.14f, 0.5f);
        anim.AnimationName = "animation";
        yield return new WaitForSeconds(2);
        AudioManager.Instance.PlaySoundEffect("lv5/phonemsg");

        talkUIController.gameObject.SetActive(true);
        yield return new WaitForSeconds(4);
        // The skip button appears six seconds in, once the first dialogue starts.
        btnSkip.DOScale(1, 0.7f).SetEase(Ease.OutBack);
        talkUIController.ShowLeft("dialog/animation_17.png", "lv5/dialogue17");
        yield return new WaitForSeconds(2);
        talkUIController.ShowRight("dialog/animation_18.png", "lv5/dialogue18", null, null, false);
        yield return new WaitForSeconds(4);
        talkUIController.ShowLeft("dialog/animation_19.png", "lv5/dialogue19");
        yield return new WaitForSeconds(11);
        talkUIController.ShowRight("dialog/animation_20_1.png", "lv5/dialogue20", null, null, false);
        yield return new WaitForSeconds(6);
        talkUIController.ShowRight("dialog/animation_20_2.png", string.Empty, null, null, false);
        yield return new WaitForSeconds(4);
        talkUIController.ShowLeft("dialog/animation_21.png", "lv5/dialogue21");
        yield return new WaitForSeconds(7);
        talkUIController.ShowRight("dialog/animation_22.png", "lv5/dialogue22", null, null, false);
        yield return new WaitForSeconds(3);
        talkUIController.ShowLeft("dialog/animation_23.png", "lv5/dialogue23");
        yield return new WaitForSeconds(3);
        // Skipping is withdrawn once the script has run out, and the next button takes over.
        btnSkip.gameObject.SetActive(false);
        talkUIController.ShowNextBtn();
        talkUIController.onNext = () =>
        {
            if (btnSkip)
            {
                Destroy(btnSkip.gameObject);
            }
            talkUIController.Hide();
            // Started on the manager, so the coroutine does not depend on this controller or on
            // its StopAllCoroutines.
            SpaPageManager.Instance.StartCoroutine(SpaPageManager.Instance.ShowLevelComplete());
        };
    }

    public void OnClickSkip()
    {
        anim.AnimationName = null;
        AudioManager.Instance.PlaySoundEffect("UI/button_common");
        btnSkip.DOKill();
        // Turning off raycasts while the button shrinks stops a second click from starting level
        // completion twice.
        btnSkip.GetComponent<Graphic>().raycastTarget = false;
        btnSkip.DOScale(0, 0.75f).SetEase(Ease.InBack).OnComplete(() =>
        {
            Destroy(btnSkip.gameObject);
        });

        // Stopping ShowAnim here keeps the timed dialogue from going on after the talk UI is
        // destroyed.
        this.StopAllCoroutines();
        talkUIController.StopAllCoroutines();
        talkUIController.StopSound();
        Destroy(talkUIController.gameObject);

        SpaPageManager.Instance.StartCoroutine(SpaPageManager.Instance.ShowLevelComplete());
    }
}
