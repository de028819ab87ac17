/*
 * Plays a three-page intro story, then loads the map page. Each page coroutine loads a background
 * texture from streaming assets into that page's material, starts the Spine animation and music,
 * swaps caption images into txtTop on a timer and starts the next page; the last page types a
 * closing line and loads MapPage. m_Step records the page reached, so Skip moves straight to the
 * next page and a page coroutine does nothing for a page already shown. Runtime textures are
 * destroyed as pages leave, and OnDisable puts back the materials' original textures, which the
 * pages replace in place.
 */
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using DG.Tweening;
using System;
using System.Collections.Generic;

public class StoryPageManager : GamePageManager
{
    [Space]
    public Transform gameView;

    public Text txtInfo;
    public RawImage txtTop;
    public SkeletonAnimation page1;
    public SkeletonAnimation page2;
    public SkeletonAnimation page3;

    public Material page1Mat;
    public Material page2Mat;
    public Material page3Mat;

    public Image btnSkip;

    /// <summary>
    /// Original material textures, saved in Init and put back in OnDisable.
    /// </summary>
    private Texture m_page1Tex;
    private Texture m_page2Tex;
    private Texture m_page3Tex;
    private Texture m_currTex;

    /// <summary>
    /// Page reached, 1 to 3; ShowPage2 and ShowPage3 return at once if their page was already
    /// reached.
    /// </summary>
    private int m_Step = 1;

    protected override void Init()
    {
        m_page1Tex = page1Mat.mainTexture;
        m_page2Tex = page2Mat.mainTexture;
        m_page3Tex = page3Mat.mainTexture;
        // Hidden until ShowSkip pops it in partway through each page.
        btnSkip.transform.localScale = Vector3.zero;
    }

    protected override void OnLoadingRemoved()
    {
        ModuleManager.Instance.EnterModule("comb1.0_noncore_storypicture", false);
        // The story starts only once the loading screen is gone.
        StartCoroutine(ShowPage1());
    }

    private IEnumerator ShowPage1()
    {
        m_Step = 1;
        AudioManager.Instance.PlaySoundEffect("Story/femalepreviously");
        AudioManager.Instance.PlayMusic("UI/Type", 1f, true, false);
        // Types out over 1.8s after a 0.4s delay, and the typing sound stops when it ends; the 3s
        // wait leaves time to read.
        txtInfo.DOText("MOD By Someone -forum.example-", 1.8f).SetDelay(0.4f).OnComplete(() => {
            AudioManager.Instance.StopMusicByPath("UI/Type");
        });
        yield return new WaitForSeconds(3f);

        //隐藏文字
        txtInfo.DOKill(false);
        txtInfo.text = string.Empty;
        txtInfo.gameObject.SetActive(false);

        //更换第一张图片
        WWW www = new WWW(FileUtil.streamingAssetPath + "StoryPage/OP1.png");
        yield return www;
        // This is the first loaded page texture. From here on m_currTex always holds the current
        // page's one.
        m_currTex = www.textureNonReadable;
        page1Mat.mainTexture = m_currTex;
        www.Dispose();

        //结尾动画
        page1.AnimationName = "animation";

        //走字
        page1.transform.DOLocalMove(new Vector3(-0.05f, -5.57f, 0f), 0.5f);
        yield return new WaitForSeconds(1f);

        ShowSkip();

        AudioManager.Instance.PlayMusic("Story/story1", 1f, false, false);

        // The caption loads in the background; the callback shows txtTop at the texture's native
        // size.
        StartCoroutine(LoadSpriteAndReplace("StoryPage/Page1/openstory_1_1.png", txtTop, obj => {
            txtTop.gameObject.SetActive(true);
            txtTop.SetNativeSize();
        }));

        // Page 1 timing: about 3s of text, the load, then 1s, 9s and 4.5s of waits, so page 2
        // starts about 17.5s plus load time in.
        yield return new WaitForSeconds(9f);

        //变大
        page1.transform.DOScale(Vector3.one * 1.8f, 10f);
        page1.transform.DOLocalMoveY(-14f, 10f);

        StartCoroutine(LoadSpriteAndReplace("StoryPage/Page1/openstory_1_2.png", txtTop, obj => {
            txtTop.gameObject.SetActive(true);
            txtTop.SetNativeSize();
        }));

        yield return new WaitForSeconds(4.5f);


        StartCoroutine(ShowPage2());
    }

    private void ShowSkip()
    {
        btnSkip.gameObject.SetActive(true);
        btnSkip.DOKill(false);
        // Taps are blocked until the pop-in ends, after which the button pulses between 1 and 1.2
        // with no end.
        btnSkip.raycastTarget = false;
        btnSkip.transform.localScale = Vector3.zero;
        btnSkip.transform.DOScale(1f, 0.5f).SetEase(Ease.OutBack).OnComplete(()=>
        {
            btnSkip.transform.DOScale(1.2f, 1.5f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
            btnSkip.raycastTarget = true;
        });
    }

    private void HideSkipAndText()
    {
        // Killing the transform's tweens stops the endless pulse ShowSkip started.
        btnSkip.transform.DOKill(false);
        btnSkip.transform.localScale = Vector3.zero;
        btnSkip.gameObject.SetActive(false);

        txtTop.gameObject.SetActive(false);
    }

    private IEnumerator ShowPage2()
    {
        if (m_Step < 2)
        {
            txtTop.gameObject.SetActive(false);

            // Set before the texture load yields, so a Skip during the load goes on to page 3.
            m_Step = 2;
            AudioManager.Instance.StopMusicByPath("Story/story1");

            HideSkipAndText();

            //更换第二张图片
            WWW www = new WWW(FileUtil.streamingAssetPath + "StoryPage/OP2.png");
            yield return www;

            // The previous page texture is destroyed once its page has slid out, so it still
            // renders during the slide.
            Texture page1Tex = m_currTex;

            m_currTex = www.textureNonReadable;
            page2Mat.mainTexture = m_currTex;
            www.Dispose();

            //结尾动画
            page2.AnimationName = "animation";

            // Page 1 slides off over 0.5s, and its object and old texture are destroyed only when
            // the slide ends; the checks skip whatever is already gone.
            page1.transform.DOLocalMoveX(-15f, 0.5f)
                .OnComplete(() =>
                {
                if (page1)
                {
                    DestroyImmediate(page1.gameObject);
                }
                if (page1Tex)
                {
                    DestroyImmediate(page1Tex);
                }
            });

            //走字
            page2.transform.DOLocalMove(new Vector3(-0.06f, -3.76f, 0f), 1f);

            ShowSkip();

            AudioManager.Instance.PlayMusic("Story/story2", 1f, false, false);

            StartCoroutine(LoadSpriteAndReplace("StoryPage/Page2/openstory_2_1.png", txtTop, obj => {
                txtTop.gameObject.SetActive(true);
                txtTop.SetNativeSize();
            }));

            // Page 2 waits 8s before its second caption, then 10.5s more before page 3.
            yield return new WaitForSeconds(8f);

            StartCoroutine(LoadSpriteAndReplace("StoryPage/Page2/openstory_2_2.png", txtTop, obj => {
                txtTop.gameObject.SetActive(true);
                txtTop.SetNativeSize();
            }));

            yield return new WaitForSeconds(10.5f);

            StartCoroutine(ShowPage3());
        }
    }

    private IEnumerator ShowPage3()
    {
        if (m_Step < 3)
        {
            txtTop.gameObject.SetActive(false);

            m_Step = 3;
            AudioManager.Instance.StopMusicByPath("Story/story2");

            HideSkipAndText();

            //更换第三张图片
            WWW www = new WWW(FileUtil.streamingAssetPath + "StoryPage/OP3.png");
            yield return www;

            // Held so page 2's texture can be destroyed after page 2 slides out below.
            Texture page2Tex = m_currTex;

            m_currTex = www.textureNonReadable;
            page3Mat.mainTexture = m_currTex;
            www.Dispose();

            //结尾动画
            page3.AnimationName = "animation";

            //走字
            page3.transform.DOLocalMove(new Vector3(-0.12f, -3.22f, 0f), 1f);

            StartCoroutine(LoadSpriteAndReplace("StoryPage/Page3/openstory_3_1.png", txtTop, obj => {
                txtTop.gameObject.SetActive(true);
                txtTop.SetNativeSize();
            }));

            AudioManager.Instance.PlayMusic("Story/story3", 1f, false, false);
            // Page 2 slides out over the same 1s in which page 3 moves into place.
            page2.transform.DOLocalMove(new Vector3(-7.75f, -3.76f, 0f), 1f).OnComplete(() =>
            {
                if (page2)
                {
                    DestroyImmediate(page2.gameObject);
                }
                if (page2Tex)
                {
                    DestroyImmediate(page2Tex);
                }
            });

            yield return new WaitForSeconds(0.5f);
            // The skip button appears 0.5s in, halfway through the slide.
            ShowSkip();
            yield return new WaitForSeconds(9f);

            StartCoroutine(LoadSpriteAndReplace("StoryPage/Page3/openstory_3_2.png", txtTop, obj => {
                txtTop.gameObject.SetActive(true);
                txtTop.SetNativeSize();
            }));

            yield return new WaitForSeconds(6f);

            // Closing: captions and skip are hidden, page 3 is shrunk to zero and txtInfo comes
            // back for the last typed line.
            HideSkipAndText();

            page3.transform.DOLocalMove(new Vector3(-7.7f, -3.22f, 0f), 0.5f);
            txtTop.gameObject.SetActive(false);
            page3.transform.localScale = Vector3.zero;
            txtInfo.gameObject.SetActive(true);

            AudioManager.Instance.PlaySoundEffect("Story/story4");
            AudioManager.Instance.PlayMusic("UI/Type", 1f, true, false);
            txtInfo.DOText("Who will she choose?...", 1f).SetDelay(0.4f).OnComplete(() => {
                AudioManager.Instance.StopMusicByPath("UI/Type");
            });
            yield return new WaitForSeconds(1.5f);

            txtInfo.DOKill(false);
            txtInfo.text = string.Empty;

            yield return new WaitForSeconds(1.5f);

            Loading.Create("MapPage", 0f);
        }
    }

    public void OnClickSkip()
    {
        btnSkip.raycastTarget = false;
        // Taps are blocked at once, so repeated taps in the 0.6s delay cannot queue several Skip
        // calls.
        Invoke("Skip", 0.6f);
    }

    private void Skip()
    {
        if (m_Step == 1)
        {
            // Stopping every coroutine also stops the current page's timer, so that page cannot
            // start its next page as well.
            StopAllCoroutines();
            StartCoroutine(ShowPage2());
        }
        else if (m_Step == 2)
        {
            StopAllCoroutines();
            StartCoroutine(ShowPage3());
        }
        else
        {
            // On page 3 the closing sequence is cut short and the map loads directly.
            AudioManager.Instance.StopMusicByPath("Story/story1");
            AudioManager.Instance.StopMusicByPath("Story/story2");
            AudioManager.Instance.StopMusicByPath("Story/story3");
            Loading.Create("MapPage", 0f);
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        // m_currTex is the runtime texture not yet handed to a slide-out callback, so it is freed
        // here when the page goes.
        if (m_currTex)
        {
            DestroyImmediate(m_currTex);
        }
    }

    private void OnDisable()
    {
        // Each saved texture and its material is checked before the original is put back, since
        // either may already be destroyed.
        if (m_page1Tex)
        {
            if (page1Mat)
            {
                page1Mat.mainTexture = m_page1Tex;
            }
        }

        if (m_page2Tex)
        {
            if (page2Mat)
            {
                page2Mat.mainTexture = m_page2Tex;
            }
        }

        if (m_page3Tex)
        {
            if (page3Mat)
            {
                page3Mat.mainTexture = m_page3Tex;
            }
        }
    }

    /// <summary>
    /// 加载图片
    /// </summary>
    protected IEnumerator LoadSpriteAndReplace(string url, RawImage sr, Action<Texture2D> callBack = null)
    {
        // Loads url from streaming assets into sr and calls callBack with the new texture, or with
        // null when the load reports an error.
        WWW www = new WWW(FileUtil.streamingAssetPath + url);
        yield return www;
        if (www.isDone)
        {

            // Whatever texture sr already holds is destroyed first, so repeated caption swaps do
            // not keep old textures alive.
            if (sr && sr.texture)
            {
                DestroyImmediate(sr.texture, false);
            }

            if (www.error == null || www.error.Length == 0)
            {
                Texture2D texture = www.textureNonReadable;
                // Clamp stops edge pixels from wrapping around the caption.
                texture.wrapMode = TextureWrapMode.Clamp;
                sr.texture = texture;
                // The texture is named after its relative path, e.g.
                // StoryPage/Page1/openstory_1_1.png.
                texture.name = url;

                if (callBack != null)
                {
                    callBack(texture);
                }
            }
            else
            {
                if (callBack != null)
                {
                    callBack(null);
                }
            }
        }
        // The request is disposed after its texture has been taken, whether or not it failed.
        www.Dispose();
    }
}
