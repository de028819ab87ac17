/*
 * Plays the story intro for the level with Spine characters, timed dialogue and tweens, and
 * restores a shared material's texture when the view is disabled. PreLoadComplete saves the
 * material's original texture and swaps in the loaded one. StartAnim then runs the scripted
 * sequence. Both the dialogue's next button and the skip button slide the container away, start
 * ring making through RingDesignManager and hide the view. The ring select, under-bed and ring
 * popups chain through their close events, with StartMakeup reached on a completed ring.
 * PlayBellaChangTohuma reshows the view for the change back to human and ends in the
 * level-complete coroutine.
 */
using DG.Tweening;
using Spine;
using Spine.Unity;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MakeupStoryViewController : BaseView
{
    [Space]
    public Material bellaMateria;
    Texture m_bellaTex;
    [Space]
    public Transform container;
    public SkeletonAnimation curtain;
    public SkeletonAnimation Bella;
    public Transform glassLight;
    public TalkUIController talkUIController;
    public Transform btnSkip;
    [HideInInspector]
    public bool clickedUnderBed = false;
    public void Init()
    {

    }

    protected override void PreLoadComplete()
    {
        base.PreLoadComplete();
        // The texture found at preload is kept so OnDisable can put it back after the loaded one
        // replaces it on the shared material.
        m_bellaTex = bellaMateria.mainTexture;
        bellaMateria.mainTexture = loadedTexture2D["Level1/VampireBella.png"];
        container.Find("Bg").GetComponent<SpriteRenderer>().sprite = loadedSprite["Level1/bg2.jpg"];
    }
    
    public void StartGame()
    {
        StartCoroutine(StartAnim());
    }

    IEnumerator StartAnim()
    {
        Bella.AnimationName = "vampire";
        talkUIController.gameObject.SetActive(true);
        yield return new WaitForSeconds(0.5f);
        talkUIController.ShowLeft("dialog/animation_1.png", "lv1/dialogue1");
        // Each WaitForCompletion holds the coroutine until its tween ends; a plain WaitForSeconds
        // just adds a fixed pause between lines of dialogue.
        yield return Bella.transform.DOLocalMoveX(0, 0.4f).SetEase(Ease.OutBack).WaitForCompletion();
        yield return new WaitForSeconds(2.2f);
        // The skip button appears only about 2.2 s after Bella's entrance and is hidden again just
        // before the final line.
        btnSkip.gameObject.SetActive(true);
        btnSkip.DOScale(1, 0.7f).SetEase(Ease.OutBack);
        talkUIController.Hide();
        AudioManager.Instance.PlaySoundEffect("lv1/curtain");
        curtain.AnimationName = "animation";
        // The glass light grows to scale 200 after a 1 s delay, then shrinks to 10. PlayBellaAnim
        // later starts from that same scale of 10.
        yield return glassLight.DOScale(200, 0.5f).SetDelay(1).WaitForCompletion();
        talkUIController.Reset();
        talkUIController.ShowLeft("dialog/animation_2.png", "lv1/oh_no_sunshie");
        yield return glassLight.DOScale(10, 1).WaitForCompletion();
        yield return new WaitForSeconds(2);
        talkUIController.Hide();
        AudioManager.Instance.PlaySoundEffect("lv1/screaming");
        yield return new WaitForSeconds(2.5f);
        AudioManager.Instance.PlaySoundEffect("lv1/Ice_Cracking");
        yield return new WaitForSeconds(3.5f);
        talkUIController.ShowLeft("dialog/animation_3.png", "lv1/dialogue2");
        btnSkip.gameObject.SetActive(false);
        yield return new WaitForSeconds(1);
        talkUIController.ShowNextBtn();
        // The next button leaves the view with the same slide to x = 7.8 that OnClickSkip uses,
        // then hands over to ring making.
        talkUIController.onNext = () =>
        {
            StopCoroutine(StartAnim());
            talkUIController.Hide();
            btnSkip.gameObject.SetActive(false);
            container.DOLocalMoveX(7.8f, 0.5f).OnStepComplete(() =>
            {
                RingDesignManager.Instance.StartMakeUpRing();
                gameObject.SetActive(false);
            });
        };
    }
    void ShowSelectPopup()
    {
        RingSelectPopupController pop = BasePopUp.Show<RingSelectPopupController>("RingSelectPopup");
        pop.onCloseEvent.AddListener(() =>
        {
            // Choosing the table opens the ring popup; any other choice opens the under-bed popup,
            // and closing it reopens this selection, so the player loops until the table is
            // picked.
            if (pop.currentClickItem == RingSelectPopupController.ClickItem.OnTable)
            {
                ShowRingPopup();
            }
            else
            {
                var under = BasePopUp.Show<UnderBedPopupController>("UnderBedPopup");
                under.onCloseEvent.AddListener(() =>
                {
                    ShowSelectPopup();
                });
            }
        });
    }
    void ShowRingPopup()
    {
        var ringpop = BasePopUp.Show<RingPopupController>("RingPopup");
        ringpop.onCloseEvent.AddListener(() =>
        {
            // Only a completed ring removes the skip button and starts makeup; otherwise the
            // under-bed popup opens without reopening the selection.
            if (ringpop.isComplete)
            {
                if (btnSkip)
                {
                    Destroy(btnSkip.gameObject);
                }
                MakeupPageManager.Instance.StartMakeup();
            }
            else
            {
                BasePopUp.Show<UnderBedPopupController>("UnderBedPopup");
            }
        });
    }

    public void OnClickSkip()
    {
        AudioManager.Instance.PlaySoundEffect("UI/button_common");
        btnSkip.DOKill();
        // Disabling raycasts stops a second tap while the button shrinks over 0.75 s.
        btnSkip.GetComponent<Graphic>().raycastTarget = false;
        btnSkip.DOScale(0, 0.75f).SetEase(Ease.InBack).OnComplete(() =>
        {
        });
        // Stopping this view's coroutines and the dialogue's coroutines and sound ends StartAnim
        // wherever it stands before the container slides away.
        StopAllCoroutines();
        talkUIController.StopAllCoroutines();
        talkUIController.StopSound();
        talkUIController.gameObject.SetActive(false);
        container.DOLocalMoveX(7.8f, 0.5f).OnStepComplete(() =>
        {
            RingDesignManager.Instance.StartMakeUpRing();
            gameObject.SetActive(false);
        });
    }

    private void OnDisable()
    {
        // Restores the texture only when both the material and the saved texture exist, so a view
        // disabled before preload leaves the material as it is.
        if (bellaMateria && m_bellaTex)
        {
            bellaMateria.mainTexture = m_bellaTex;
        }
    }

    /// <summary>
    /// 变回人类
    /// </summary>
    public void PlayBellaChangTohuma()
    {
        // The loaded texture is applied again because disabling the view put the original back.
        bellaMateria.mainTexture = loadedTexture2D["Level1/VampireBella.png"];
        gameObject.SetActive(true);
        StartCoroutine(PlayBellaAnim());
    }
    IEnumerator PlayBellaAnim()
    {
        //换人
        Bella.AnimationName = "human";
        glassLight.localScale = Vector3.one * 10;
        yield return container.DOLocalMoveX(0, 1);
        yield return new WaitForSeconds(1.5f);
        talkUIController.gameObject.SetActive(true);
        talkUIController.ShowLeft("dialog/animation_4.png", "lv1/turnbacktohuman");
        yield return new WaitForSeconds(5);
        talkUIController.ShowNextBtn();
        talkUIController.onNext = () =>
        {
            // The level-complete coroutine is started on RingDesignManager, not on this view.
            RingDesignManager.Instance.StartCoroutine(RingDesignManager.Instance.ShowLevelComplete());

        };
    }
}
