using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The loading screen: it covers the page, loads the scene, and stays until the next page removes it.
/// </summary>
public class Loading : MonoBehaviour
{
    private static Loading m_Current;

    public static void Create(string scene, float delay = 0)
    {
        Remove();
        GameObject go = new GameObject("Loading", typeof(RectTransform));
        DontDestroyOnLoad(go);
        go.AddComponent<Image>().rectTransform.sizeDelta = new Vector2(100000, 100000);
        m_Current = go.AddComponent<Loading>();
        m_Current.StartCoroutine(m_Current.Load(scene, delay));
    }

    private IEnumerator Load(string scene, float delay)
    {
        yield return new WaitForSeconds(delay);
        SceneManager.LoadScene(scene);
    }

    public static void Remove()
    {
        if (m_Current)
        {
            Destroy(m_Current.gameObject);
        }
    }
}
