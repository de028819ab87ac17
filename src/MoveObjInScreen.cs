using UnityEngine;
using DG.Tweening;

/// <summary>
/// A cloud that drifts on to the right when tapped; past the right edge it comes back from the left.
/// </summary>
public class MoveObjInScreen : MonoBehaviour
{
    public float step = 1.5f;
    public float rightEdge = 9f;

    public void Tile()
    {
        transform.DOKill();
        transform.DOLocalMoveX(transform.localPosition.x + step, 0.5f).SetEase(Ease.OutQuad).OnComplete(() =>
        {
            Vector3 pos = transform.localPosition;
            if (pos.x > rightEdge)
            {
                transform.localPosition = new Vector3(-rightEdge, pos.y, pos.z);
            }
        });
    }
}
