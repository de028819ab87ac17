using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// A popup: preloads its pictures (and waits for checkViewLoaded), grows in, and shrinks away and is
/// destroyed when closed.
/// </summary>
public class BasePopUp : BaseView
{
    private static readonly List<BasePopUp> m_Shown = new List<BasePopUp>();

    public BaseView checkViewLoaded;
    public UnityEvent onCloseEvent = new UnityEvent();
    public UnityEvent onCloseAnimCompleteEvent = new UnityEvent();

    private Vector3 m_Scale;
    private bool m_Closing;

    protected virtual IEnumerator Start()
    {
        m_Scale = transform.localScale;
        transform.localScale = Vector3.zero;
        StartPreLoad();
        while (!isPreloaded || (checkViewLoaded != null && !checkViewLoaded.isPreloaded))
        {
            yield return null;
        }
        OnStart();
        m_Shown.Add(this);
        if (IapPopUp.IsBought(IapPopUp.IapShopType.Full_Level))
        {
            OnUnlockContents();
        }
        yield return transform.DOScale(m_Scale, 0.4f).SetEase(Ease.OutBack).WaitForCompletion();
        OnShow();
    }

    protected virtual void OnStart()
    {
    }

    protected virtual void OnShow()
    {
    }

    protected virtual void OnClose()
    {
    }

    protected virtual void OnUnlockContents()
    {
    }

    public virtual void Close()
    {
        if (m_Closing)
        {
            return;
        }
        m_Closing = true;
        OnClose();
        onCloseEvent.Invoke();
        transform.DOKill();
        transform.DOScale(Vector3.zero, 0.3f).SetEase(Ease.InBack).OnComplete(() =>
        {
            onCloseAnimCompleteEvent.Invoke();
            Destroy(gameObject);
        });
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        m_Shown.Remove(this);
    }

    protected void UnlockToolIcons(RectTransform icons)
    {
        foreach (BaseTool tool in icons.GetComponentsInChildren<BaseTool>(true))
        {
            tool.Unlock(false);
        }
    }

    public static void UnlockShownPopups()
    {
        foreach (BasePopUp popup in m_Shown.ToArray())
        {
            popup.OnUnlockContents();
        }
    }
}
