using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Turns a mouse press and release on 2D colliders into a TouchEvent sent to OnClick on this object.
/// </summary>
public class SpriteLayerInputManager : MonoBehaviour
{
    public class TouchEvent
    {
        public GameObject pressObject;
        public GameObject pointerOnObject;
    }

    GameObject m_PressObject;

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            m_PressObject = EventSystem.current.IsPointerOverGameObject() ? null : TopObjectAtMouse();
        }
        else if (Input.GetMouseButtonUp(0) && m_PressObject)
        {
            GameObject pointerOn = TopObjectAtMouse();
            if (pointerOn)
            {
                gameObject.SendMessage("OnClick", new TouchEvent { pressObject = m_PressObject, pointerOnObject = pointerOn });
            }
            m_PressObject = null;
        }
    }

    // The collider drawn on top: highest sorting order, later in the hierarchy on a tie.
    static GameObject TopObjectAtMouse()
    {
        GameObject top = null;
        int order = int.MinValue;
        foreach (Collider2D col in Physics2D.OverlapPointAll(Input.mousePosition))
        {
            SpriteRenderer sr = col.GetComponent<SpriteRenderer>();
            int o = sr ? sr.sortingOrder : 0;
            if (o >= order)
            {
                order = o;
                top = col.gameObject;
            }
        }
        return top;
    }
}
