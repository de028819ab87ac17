using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using DG.Tweening;

/// <summary>
/// Drags a UI object with the pointer. The grab point stays under the finger; on release the object
/// goes back to where the drag began (unless releaseAutoBack is off).
/// </summary>
public class UGUIDrag : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public enum DragBackEffect
    {
        None,
        Tween
    }

    public Transform dragTarget;
    // dragTarget.position minus the trigger point (the pointer).
    public Vector3 orginToTriggerOffset;
    public bool releaseAutoBack = true;
    public DragBackEffect backEffect = DragBackEffect.Tween;
    public UnityEvent<UGUIDrag> onEndDrag = new UnityEvent<UGUIDrag>();

    public event Action<UGUIDrag> OnTweenOverAction;

    Vector3 m_StartPosition;
    Vector3 m_StartScale;
    bool m_Backing;

    void Awake()
    {
        if (dragTarget == null)
        {
            dragTarget = transform;
        }
        m_StartPosition = dragTarget.localPosition;
        m_StartScale = dragTarget.localScale;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        // A drag that interrupts the way back keeps the old start position.
        if (m_Backing)
        {
            dragTarget.DOKill();
            m_Backing = false;
        }
        else
        {
            m_StartPosition = dragTarget.localPosition;
        }
        orginToTriggerOffset = dragTarget.position - (Vector3)eventData.position;
    }

    public void OnDrag(PointerEventData eventData)
    {
        dragTarget.position = (Vector3)eventData.position + orginToTriggerOffset;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        onEndDrag.Invoke(this);
        if (releaseAutoBack)
        {
            BackPosition();
        }
    }

    public void BackPosition()
    {
        if (backEffect == DragBackEffect.None)
        {
            dragTarget.localPosition = m_StartPosition;
            if (OnTweenOverAction != null)
            {
                OnTweenOverAction(this);
            }
            return;
        }
        m_Backing = true;
        dragTarget.DOLocalMove(m_StartPosition, 0.3f).SetEase(Ease.OutQuad).OnComplete(() =>
        {
            m_Backing = false;
            if (OnTweenOverAction != null)
            {
                OnTweenOverAction(this);
            }
        });
    }

    /// <summary>
    /// Puts the target back at once, with the scale it had at start.
    /// </summary>
    public void SetDefaultPosition()
    {
        dragTarget.localPosition = m_StartPosition;
        dragTarget.localScale = m_StartScale;
    }
}
