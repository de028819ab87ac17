/*
 * Turns Content's children into an endless horizontal carousel: every drag moves all children by
 * the pointer's x change. An item pushed too far past one end is moved to the other end and
 * reordered as a sibling, so child 0 stays the leftmost. After a drag, Update snaps the row onto
 * the ItemWidth grid. A click on an item away from the selection slot at x = ItemWidth + ItemSpace
 * instead scrolls the row by one slot with SmoothDamp, with CanDrag and the item buttons switched
 * off through EnableItem until it ends. Start plays a short intro swing before the items can be
 * used.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
public class LoopView : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public float FixMoveSpeed = 10;
    public string DragSound;
    public bool CanDrag = true;
    public Transform Content;
    public float ItemWidth;
    public float ItemSpace;
    [HideInInspector]
    public Transform CurrentItem;
    public GameObject Tips;

    private Vector2 DragStart;
    /// <summary>
    /// Signed snapping amount: OnEndDrag keeps only its sign, and after CheckPos it holds the
    /// remaining offset itself.
    /// </summary>
    private float fixDis;
    private bool IsNeedFix;
    private bool IsClickMove;
    /// <summary>
    /// During a click move, 1 moves the row right and -1 moves it left.
    /// </summary>
    private int MoveDirect = 1;
    private float smoothVelocity;
    private float smoothTime = 0.3f;
    /// <summary>
    /// SmoothDamp progress from 0 to ItemWidth + ItemSpace; lastValue keeps the previous frame's
    /// value, so only the difference is applied.
    /// </summary>
    private float currentValue;
    private float lastValue;

    public void OnEndDrag(PointerEventData eventData)
    {
        if(!CanDrag)
        {
            return;
        }
        Transform first = Content.GetChild(0);
        // Distance of the first item past the grid. Example with ItemWidth 200 and ItemSpace 10: x
        // = -350 gives 350 % 200 - 10 = 140, which is over half, so it becomes 60 and fixDis
        // becomes 1.
        float offset = Mathf.Abs(first.localPosition.x) % ItemWidth - ItemSpace;

        if(offset > ItemWidth/2)
        {
            offset = ItemWidth - offset;
        }
        fixDis = offset;
        if(Mathf.Abs(fixDis) > 0.1)
        {
            IsNeedFix = true;
        }
        // Only the direction is kept here; Update moves by it for one frame, and CheckPos then
        // replaces it with the real offset.
        fixDis = fixDis / Mathf.Abs(fixDis);
    }

    void CheckPos()
    {
        Transform first = Content.GetChild(0);
        float offset = Mathf.Abs(first.localPosition.x) % ItemWidth - ItemSpace;

        if (offset > ItemWidth / 2)
        {
            // Unlike OnEndDrag, the far side is made negative here, so fixDis carries both
            // direction and size. Movement slows as the offset shrinks, and snapping stops once it
            // is within 0.1.
            offset = -(ItemWidth - offset);
        }
        fixDis = offset;
        if (Mathf.Abs(fixDis) > 0.1)
        {
            IsNeedFix = true;
        }else
        {
            IsNeedFix = false;
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (!CanDrag)
        {
            return;
        }
        // DragStart is updated at the end, so delx is the change since the last drag event, not
        // since the drag began.
        float delx = eventData.position.x - DragStart.x;
        RefresItemPos(delx);
        // Moving left can push the first item off the left end; moving right can push the last
        // item off the right end.
        if(delx < 0)
        {
            CheckFirstItem();
        }else
        {
            CheckLastItem();
        }
        DragStart = eventData.position;
        AudioManager.Instance.PlayMusic(DragSound);
    }

    void CheckFirstItem()
    {
        Transform first = Content.transform.GetChild(0);
        // The threshold is -1.5 × ItemWidth, e.g. -300 for width 200. The item is placed one width
        // and gap after the last item and becomes the last sibling.
        if (first.localPosition.x < -(ItemWidth * 2 - ItemWidth / 2))
        {
            Vector3 pos = first.localPosition;

            pos.x = Content.transform.GetChild(Content.childCount - 1).localPosition.x + ItemSpace + ItemWidth;

            first.localPosition = pos;
            first.SetAsLastSibling();
        }
    }

    void CheckLastItem()
    {
        Transform last = Content.transform.GetChild(Content.childCount - 1);
        // The threshold is 4.5 × ItemWidth, e.g. 900 for width 200. The item goes one width and
        // gap before the first item and becomes the first sibling.
        if (last.localPosition.x > ItemWidth * 4 + ItemWidth / 2)
        {
            Vector3 pos = last.localPosition;

            pos.x = Content.transform.GetChild(0).localPosition.x - ItemSpace - ItemWidth;

            last.localPosition = pos;
            last.SetAsFirstSibling();
        }
    }

    void RefresItemPos(float delx)
    {
        for(int i = 0; i < Content.childCount; i++)
        {
            Transform child = Content.transform.GetChild(i);
            Vector3 pos = child.localPosition;
            pos.x += delx;
            child.localPosition = pos;
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        // Tips are hidden before the CanDrag check, so they hide even when dragging is off.
        Tips.SetActive(false);
        if (!CanDrag)
        {
            return;
        }
        DragStart = eventData.position;
    }

    public void EnableItem(bool enable)
    {
        for(int i =0;i< Content.childCount; i++)
        {
            // Every child of Content needs a ToolIconButton in its hierarchy.
            Content.GetChild(i).GetComponentInChildren<ToolIconButton>().enabled = enable;
        }
    }

    public bool OnClickPositionCheck(Transform trans)
    {
        // Within 5 units of the selection slot the click counts. Otherwise items and dragging are
        // switched off and Update scrolls the row toward the slot.
        if (Mathf.Abs(trans.localPosition.x - (ItemWidth + ItemSpace)) < 5)
        {
            return true;
        }
        else
        {
            EnableItem(false);
            CanDrag = false;
            // An item left of the slot needs the row to move right, so MoveDirect is 1.
            if(trans.localPosition.x < ItemWidth + ItemSpace)
            {
                MoveDirect = 1;
            }else
            {
                MoveDirect = -1;
            }
            IsClickMove = true;
        }
        return false;
    }

    // Start is called before the first frame update
    void Start()
    {
        EnableItem(false);
        StartCoroutine(PlayItemMoveDelay());
        // Child 1 is taken as the current item at start.
        CurrentItem = Content.GetChild(1);
    }

    IEnumerator PlayItemMoveDelay()
    {
        yield return new WaitForSeconds(1f);
        // The move to -550 is killed after 1 s, before it ends, and the row then swings back to 0.
        // Tips and items come on only when that return finishes.
        Content.DOLocalMoveX(-550, 1.5f).SetEase(Ease.OutBack);
        yield return new WaitForSeconds(1f);
        
        Content.DOKill(false);
        Content.DOLocalMoveX(0, 1.5f).SetEase(Ease.OutBack).OnComplete(() => {
            Tips.gameObject.SetActive(true);
            EnableItem(true);
        });
        
    }



    // Update is called once per frame
    void Update()
    {
        if(IsNeedFix)
        {
            // Scaled by fixDis, which is a unit sign on the first frame and the remaining offset
            // afterwards.
            float speed = Time.deltaTime * FixMoveSpeed * fixDis;
            for (int i = 0; i < Content.childCount; i++)
            {
                Transform child = Content.transform.GetChild(i);
                Vector3 pos = child.localPosition;
                pos.x += speed;
                child.localPosition = pos;
            }
            CheckPos();
        }

        if(IsClickMove)
        {
            currentValue = Mathf.SmoothDamp(currentValue, ItemWidth + ItemSpace, ref smoothVelocity, smoothTime);
            float delta = (currentValue - lastValue)*MoveDirect;
            // Within 1 unit of a full slot the move ends: the values reset, input comes back and
            // CheckPos starts snapping any leftover offset. This frame's delta is still applied
            // below.
            if(Mathf.Abs(currentValue - ItemWidth  - ItemSpace) < 1)
            {
                IsClickMove = false;
                currentValue = 0;
                lastValue = 0;
                EnableItem(true);
                CanDrag = true;
                CheckPos();
            }
            for (int i = 0; i < Content.childCount; i++)
            {
                Transform child = Content.GetChild(i);
                Vector3 pos = child.localPosition;
                pos.x += delta;
                child.localPosition = pos;
            }
            lastValue = currentValue;

            // A row moving right checks the last item for wrapping; a row moving left checks the
            // first.
            if(MoveDirect > 0)
            {
                CheckLastItem();
            }else
            {
                CheckFirstItem();
            }
        }
    }
}
