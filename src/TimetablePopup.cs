/*
 * Runs a timetable drag puzzle: on show, the pieces fly to their start slots and become draggable.
 * Each piece dropped on its collider is locked, counted and snapped into place. Once CHIP_COUNT
 * pieces are placed, the popup asks the classroom game to play the timetable animation and closes.
 * m_RightChooseCount is shared by AddProgress, which raises it, and the place animation, which
 * checks it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class TimetablePopup : BasePopUp
{
    /// <summary>
    /// Number of pieces needed to finish.
    /// </summary>
    public const int CHIP_COUNT = 5;

    public List<RectTransform> m_DragStartSlot;
    public List<RectTransform> m_DragEndSlot;
    public List<RectTransform> m_DragItemList;

    public Transform m_Progress;

    protected int m_RightChooseCount;

    void Awake()
    {
        // The count starts at zero for each popup instance.
        m_RightChooseCount = 0;
    }

    protected override void OnStart()
    {
        base.OnStart();
        transform.Find("Container/Bg").GetComponent<UnityEngine.UI.Image>().sprite = loadedSprite["Level3/second_kechengbiao_bg.png"];
    }

    protected override void OnShow()
    {
        base.OnShow();
        MoveItemToStartSlot();
    }

    public void MoveItemToStartSlot()
    {
        StartCoroutine(PlayMoveToStratSlotAnim());
    }

    public void OnItemHover(CollisionTriggerTool tool)
    {
        // Turns off return-on-release and dragging, so the piece stays where it was dropped.
        tool.drager.releaseAutoBack = false;
        tool.drager.backEffect = UGUIDrag.DragBackEffect.None;
        tool.drager.enabled = false;
        tool.SetDragEnable(false);
        // The count rises here, before the snap animation checks it, so the fifth piece's
        // animation sees 5.
        AddProgress(tool.currentCollider.transform.position);
        tool.enabled = false;

        StartCoroutine(PlayPlaceItemSuccessAnim(tool));
    }

    public IEnumerator PlayPlaceItemSuccessAnim(CollisionTriggerTool tool)
    {
        Transform col = tool.currentCollider.transform;

        tool.drager.dragTarget.DOScale(Vector3.one, 0.2f);
        yield return tool.drager.dragTarget.DOMove(col.position, 0.2f).WaitForCompletion();
        
        // Checked only after the 0.2 s snap, so the last piece is seen in place before the popup
        // closes.
        if (m_RightChooseCount >= CHIP_COUNT)
        {
            //Play animation for put into the backpack
            ClassRoomGameController.Instance.PlayTimetableComeout();
            Close();
        }
            
    }

    public IEnumerator PlayMoveToStratSlotAnim()
    {
        yield return new WaitForSeconds(0.8f);
        AudioManager.Instance.PlaySoundEffect("UI/cracking");
        for (int i = 0; i < m_DragItemList.Count; i++)
        {
            // m_DragStartSlot needs at least as many entries as m_DragItemList; pieces from index
            // 3 on shrink to half size.
            m_DragItemList[i].DOAnchorPos(m_DragStartSlot[i].anchoredPosition, 0.5f);
            if (i >= 3)
            {
                m_DragItemList[i].DOScale(Vector3.one * 0.5f, 0.5f);
            }
                
        }

        yield return new WaitForSeconds(0.5f);
        // Dragging is switched on only after the 0.5 s move has ended.
        for (int i = 0; i < m_DragItemList.Count; i++)
        {
            m_DragItemList[i].GetComponent<UGUIDrag>().enabled = true;
            m_DragItemList[i].GetComponent<CollisionTriggerTool>().enabled = true;
        }
    }

    /// <summary>
    /// For stikerPopup scripts bom,Do not cancel
    /// </summary>
    public void AddProgress(Vector3 pos)
    {
        m_RightChooseCount++;
        // Shows progress such as "3 / 5".
        m_Progress.GetComponent<Text>().text = m_RightChooseCount + " / " + CHIP_COUNT;
        ClassRoomPageManager.Instance.togetherParticle.transform.position = pos;
        ClassRoomPageManager.Instance.togetherParticle.Play();
        AudioManager.Instance.PlaySoundEffect("UI/shiny");
    }
}
