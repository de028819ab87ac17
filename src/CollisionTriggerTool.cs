using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// A tool dragged by the UGUIDrag beside it. While it is dragged, the pointer is the trigger point:
/// over one of the colliders it raises onToolHover.
/// </summary>
public class CollisionTriggerTool : BaseTool, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public UGUIDrag drager;
    public Collider2D[] colliders = new Collider2D[0];
    [HideInInspector]
    public Collider2D currentCollider;
    public GameObject draggingTip;
    public GameObject[] draggingTips = new GameObject[0];
    public string startDragVoicePath;

    public UnityEvent onToolStart = new UnityEvent();
    public UnityEvent<CollisionTriggerTool> onToolHover = new UnityEvent<CollisionTriggerTool>();
    public UnityEvent onToolEnd = new UnityEvent();

    PointerEventData m_DragEvent;

    protected override void Awake()
    {
        base.Awake();
        if (drager == null)
        {
            drager = GetComponent<UGUIDrag>();
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (!drager.enabled)
        {
            eventData.pointerDrag = null;
            return;
        }
        if (locked)
        {
            eventData.pointerDrag = null;
            BasePopUp.Show<IapPopUp>("IapPopUp", transform);
            return;
        }
        m_DragEvent = eventData;
        if (!string.IsNullOrEmpty(startDragVoicePath))
        {
            AudioManager.Instance.PlaySoundEffect(startDragVoicePath);
        }
        SetTipsActive(true);
        onToolStart.Invoke();
    }

    public void OnDrag(PointerEventData eventData)
    {
        foreach (Collider2D col in colliders)
        {
            if (col && col.isActiveAndEnabled && col.OverlapPoint(eventData.position))
            {
                currentCollider = col;
                onToolHover.Invoke(this);
                return;
            }
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        m_DragEvent = null;
        HideDraggingTip();
        onToolEnd.Invoke();
    }

    public void HideDraggingTip()
    {
        SetTipsActive(false);
    }

    void SetTipsActive(bool active)
    {
        if (draggingTip)
        {
            draggingTip.SetActive(active);
        }
        foreach (GameObject tip in draggingTips)
        {
            if (tip)
            {
                tip.SetActive(active);
            }
        }
    }

    public void SetDragEnable(bool enable)
    {
        drager.enabled = enable;
        // Disabling ends the running drag: no more drag events come for that press.
        if (!enable && m_DragEvent != null)
        {
            m_DragEvent.pointerDrag = null;
            m_DragEvent = null;
        }
    }

    public void SetCollider(Transform t)
    {
        colliders = new Collider2D[] { t.GetComponent<Collider2D>() };
    }
}
