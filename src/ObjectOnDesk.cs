/*
 * Keeps a desk object's drag state. When the object is set to placed, it is moved and scaled onto
 * its slot and its sprites go to the "Default" sorting layer; it can also fire a shared particle
 * effect at a set position.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ObjectOnDesk : MonoBehaviour
{
    public const int STATE_WAIT_DRAG = 0;
    public const int STATE_PLACED = 1;

    public Transform m_PlaceSlot;
    [HideInInspector]
    public Transform m_Root;
    [HideInInspector]
    public int m_State;

    public Vector3 ParticlePos;

    void Awake()
    {

        m_Root = transform;
        m_State = STATE_WAIT_DRAG;
    }

    public void SetState(int state)
    {

        switch (state)
        {
            case STATE_WAIT_DRAG:

                break;
            case STATE_PLACED:
                // Only the placed state has an effect; any other value is just stored.
                StartCoroutine(PlayPlaceAnim());
                break;
            default:
                break;
        }

        m_State = state;
    }

    public IEnumerator PlayPlaceAnim()
    {
        m_Root.DOMove(m_PlaceSlot.position, 0.3f);
        m_Root.DOScale(Vector3.one, 0.3f);
        yield return new WaitForSeconds(0.1f);
        // After 0.1 s of the 0.3 s move, every SpriteRenderer in the object, root included, moves
        // to the "Default" layer.
        SpriteRenderer[] sprs = m_Root.GetComponentsInChildren<SpriteRenderer>();
        if (sprs != null)
        {
            foreach (var item in sprs)
            {
                item.sortingLayerName = "Default";
            }
        }
    }

    // Play effect action for a placed object
    public void PlayCompleteParticle()
    {
        // Uses the shared page particle, so ParticlePos is local to that particle's parent.
        ClassRoomPageManager.Instance.quanpingsmallParticle.transform.localPosition = ParticlePos;
        ClassRoomPageManager.Instance.quanpingsmallParticle.Play();
        AudioManager.Instance.PlaySoundEffect("UI/shiny");
    }
}
