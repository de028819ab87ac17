using System.Collections;
using UnityEngine;

public class MakeupUIController : MonoBehaviour
{
    public IEnumerator ShowUI()
    {
        yield break;
    }

    public void UnlockToolsAndDecoras()
    {
    }

    public void UnlockLevels()
    {
    }

    public void ShowProgressChangeAnim()
    {
    }
}
