using System.Collections;
using UnityEngine;

public class SpaPageUIController : MonoBehaviour
{
    public void Init()
    {
    }

    public IEnumerator ShowUI()
    {
        yield break;
    }

    public void UnlockLevels()
    {
    }

    public void ShowProgressChangeAnim()
    {
    }

    public void HideBtns()
    {
    }

    public void HideFirstBar()
    {
    }
}
