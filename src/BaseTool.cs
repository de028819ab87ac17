using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// A tool in a tool bar. A tool of a paid type stays locked until it is bought; tapping a locked
/// tool opens the store.
/// </summary>
public class BaseTool : MonoBehaviour, IPointerClickHandler
{
    public IapPopUp.IapShopType iapShopType;

    protected bool locked;

    protected virtual void Awake()
    {
        locked = !UnlockManager.instance.GetToolUnlockStatus(this);
        Transform lockIcon = transform.Find("Lock");
        if (lockIcon != null)
        {
            lockIcon.gameObject.SetActive(locked);
        }
    }

    public void Unlock(bool effect = true)
    {
        locked = false;
        Transform lockIcon = transform.Find("Lock");
        if (lockIcon != null)
        {
            lockIcon.gameObject.SetActive(false);
        }
        if (effect)
        {
            AudioManager.Instance.PlaySoundEffect("UI/KeyUnlock");
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (locked)
        {
            BasePopUp.Show<IapPopUp>("IapPopUp", transform);
            return;
        }
        OnClick();
    }

    protected virtual void OnClick()
    {
    }
}
