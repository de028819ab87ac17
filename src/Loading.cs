using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The loading screen: it covers the page, loads the scene, and stays until the next page removes it.
/// </summary>
public class Loading : MonoBehaviour
{
    private static Loading s_Current;

    public static void Create(string scene, float delay = 0)
    {
        Remove();
        GameObject go = new GameObject("Loading", typeof(RectTransform));
        DontDestroyOnLoad(go);
        go.AddComponent<Image>().rectTransform.sizeDelta = new Vector2(100000, 100000);
        s_Current = go.AddComponent<Loading>();
        s_Current.StartCoroutine(s_Current.Load(scene, delay));
    }

    private IEnumerator Load(string scene, float delay)
    {
        yield return new WaitForSeconds(delay);
        SceneManager.LoadScene(scene);
    }

    public static void Remove()
    {
        if (s_Current)
        {
            Destroy(s_Current.gameObject);
        }
    }
}
