using UnityEngine;

public class SpaPageViewController : MonoBehaviour
{
    public void Init()
    {
    }

    public void ShowBella()
    {
    }
}
