using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Turns a mouse press and release on the same 2D collider into a TouchEvent sent to OnClick on this object.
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
            // A tap is a press and a release on the same object.
            if (pointerOn == m_PressObject)
            {
                gameObject.SendMessage("OnClick", new TouchEvent { pressObject = m_PressObject, pointerOnObject = pointerOn });
            }
            m_PressObject = null;
        }
    }

    // The collider drawn on top: highest sorting order, later in the hierarchy on a tie.
    internal static GameObject TopObjectAtMouse()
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
