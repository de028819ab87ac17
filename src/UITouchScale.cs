/*
 * On each click, bounces the object to 1.2 times its Awake scale over 0.1 s and back; a new click
 * restarts from that scale.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;

public class UITouchScale : MonoBehaviour, IPointerClickHandler
{
    Vector3 m_Scale;

    void Awake()
    {
        m_Scale = transform.localScale;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        transform.DOKill();
        transform.localScale = m_Scale;
        transform.DOScale(m_Scale * 1.2f, 0.1f).OnComplete(() =>
        {
            transform.DOScale(m_Scale, 0.1f);
        });
    }
}
