using System;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Drags this sprite with the mouse: a press on its own collider starts the drag.
/// </summary>
public class SpriteDrag : MonoBehaviour
{
    public bool dragCheckUGUI = true;
    // When set, the sprite's origin goes to the pointer instead of keeping the grab point.
    public bool isDragOriginPoint;
    public Vector2 dragOffset;
    public float dragOffsetZ;

    public event Action<SpriteDrag> OnDragAction;
    public event Action<SpriteDrag> OnEndDragAction;

    bool m_Dragging;
    Vector3 m_GrabOffset;

    void Update()
    {
        Vector3 mouse = Input.mousePosition;
        if (Input.GetMouseButtonDown(0))
        {
            // Only the sprite on top takes the press, as a touch on a stack of sprites does.
            if (SpriteLayerInputManager.TopObjectAtMouse() == gameObject && !(dragCheckUGUI && EventSystem.current.IsPointerOverGameObject()))
            {
                m_Dragging = true;
                m_GrabOffset = transform.position - mouse;
            }
        }
        if (!m_Dragging)
        {
            return;
        }
        if (Input.GetMouseButton(0))
        {
            Vector3 pos = mouse + (Vector3)dragOffset;
            if (!isDragOriginPoint)
            {
                pos += m_GrabOffset;
            }
            pos.z = dragOffsetZ;
            transform.position = pos;
            if (OnDragAction != null)
            {
                OnDragAction(this);
            }
        }
        else
        {
            m_Dragging = false;
            if (OnEndDragAction != null)
            {
                OnEndDragAction(this);
            }
        }
    }
}
