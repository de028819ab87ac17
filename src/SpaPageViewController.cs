using DG.Tweening;
using Spine.Unity;
using UnityEngine;

/// <summary>
/// The spa room and Bella, who walks in once the storyboard is closed.
/// </summary>
public class SpaPageViewController : MonoBehaviour
{
    public SpriteRenderer bg;
    public SkeletonAnimation bella;

    public void Init()
    {
        bg.sprite = BasePageManager.loadedSprite["Level5/bg.jpg"];
    }

    public void ShowBella()
    {
        bella.gameObject.SetActive(true);
        bella.AnimationName = "standby";
        bella.transform.DOLocalMoveX(0, 0.5f).SetEase(Ease.OutBack);
    }
}
