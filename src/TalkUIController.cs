/*
 * Shows one dialogue bubble at a time. ShowLeft and ShowRight both call Show, which hides the
 * other bubble, pops the chosen one in with a scale tween, sets its icon and name, loads its text
 * picture in a coroutine and plays the voice. Only one picture load and one voice stay live: each
 * Show stops the earlier load, and StopSound stops the stored voice. Hide shrinks the visible
 * bubbles and hides Next, Reset hides both bubbles at once, and the Next button calls onNext.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// The dialogue bubbles: "Left" and "Right" (each with "Text", "Icon" and "Name" images) and the
/// "Next" button.
/// </summary>
public class TalkUIController : MonoBehaviour
{
    public Action onNext;

    Transform m_Left;
    Transform m_Right;
    GameObject m_Next;
    string m_Voice;
    Coroutine m_Loading;

    void Awake()
    {
        m_Left = transform.Find("Left");
        m_Right = transform.Find("Right");
        // Awake needs children named Left, Right and Next; a missing Next throws here.
        m_Next = transform.Find("Next").gameObject;
        m_Next.GetComponent<Button>().onClick.AddListener(() =>
        {
            if (onNext != null)
            {
                onNext();
            }
        });
    }

    public void ShowLeft(string picture, string voice, Sprite icon = null, Sprite name = null, bool showIcon = true)
    {
        Show(m_Left, m_Right, picture, voice, icon, name, showIcon);
    }

    public void ShowRight(string picture, string voice, Sprite icon = null, Sprite name = null, bool showIcon = true)
    {
        Show(m_Right, m_Left, picture, voice, icon, name, showIcon);
    }

    void Show(Transform bubble, Transform other, string picture, string voice, Sprite icon, Sprite nameSprite, bool showIcon)
    {
        // Killing without completing keeps a running Hide tween's OnComplete from deactivating
        // this bubble after it is shown again.
        other.DOKill();
        other.gameObject.SetActive(false);
        bubble.DOKill();
        bubble.gameObject.SetActive(true);
        bubble.localScale = Vector3.zero;
        bubble.DOScale(Vector3.one, 0.25f).SetEase(Ease.OutBack);

        Image iconImage = bubble.Find("Icon").GetComponent<Image>();
        if (icon)
        {
            iconImage.sprite = icon;
        }
        iconImage.gameObject.SetActive(showIcon);
        if (nameSprite)
        {
            bubble.Find("Name").GetComponent<Image>().sprite = nameSprite;
        }

        // Stops the earlier picture load so that its callback cannot set a picture after this one.
        if (m_Loading != null)
        {
            StopCoroutine(m_Loading);
        }
        Image text = bubble.Find("Text").GetComponent<Image>();
        m_Loading = StartCoroutine(BaseView.LoadSprite(picture, sprite =>
        {
            text.sprite = sprite;
            text.SetNativeSize();
        }));

        StopSound();
        // A null or empty voice plays nothing but still leaves the earlier voice stopped.
        if (!string.IsNullOrEmpty(voice))
        {
            m_Voice = voice;
            AudioManager.Instance.PlayMusic(voice);
        }
    }

    public void Hide()
    {
        foreach (Transform bubble in new[] { m_Left, m_Right })
        {
            // Inactive bubbles are skipped, so no shrink tween runs on them.
            if (!bubble.gameObject.activeSelf)
            {
                continue;
            }
            bubble.DOKill();
            bubble.DOScale(Vector3.zero, 0.2f).SetEase(Ease.InBack).OnComplete(() => bubble.gameObject.SetActive(false));
        }
        m_Next.SetActive(false);
    }

    public void Reset()
    {
        m_Left.DOKill();
        m_Right.DOKill();
        m_Left.gameObject.SetActive(false);
        m_Right.gameObject.SetActive(false);
    }

    public void ShowNextBtn()
    {
        m_Next.SetActive(true);
    }

    public void StopSound()
    {
        if (!string.IsNullOrEmpty(m_Voice))
        {
            AudioManager.Instance.StopMusicByPath(m_Voice);
            m_Voice = null;
        }
    }
}
