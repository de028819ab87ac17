using UnityEngine;

/// <summary>
/// The player's progress in PlayerPrefs: the highest map level unlocked, the current level and the
/// count of completed levels.
/// </summary>
public class UnlockManager : MonoBehaviour
{
    private static UnlockManager m_Instance;

    // 1-based, the level the map's sign stands on.
    public static int currentLv = 1;

    public static UnlockManager instance
    {
        get
        {
            if (!m_Instance)
            {
                GameObject go = new GameObject("UnlockManager");
                DontDestroyOnLoad(go);
                m_Instance = go.AddComponent<UnlockManager>();
            }
            return m_Instance;
        }
    }

    void Awake()
    {
        currentLv = PlayerPrefs.GetInt("currentLv", 1);
    }

    public int GetUnlockMapLevel()
    {
        return PlayerPrefs.GetInt("mapLevel", 1);
    }

    public void SetMapLevel(int level)
    {
        PlayerPrefs.SetInt("mapLevel", level);
        PlayerPrefs.Save();
    }

    public void SaveLvCompleteCount()
    {
        PlayerPrefs.SetInt("lvCompleteCount", PlayerPrefs.GetInt("lvCompleteCount", 0) + 1);
        PlayerPrefs.Save();
    }

    public void SaveCurrentlv()
    {
        PlayerPrefs.SetInt("currentLv", currentLv);
        PlayerPrefs.Save();
    }

    public bool GetToolUnlockStatus(BaseTool tool)
    {
        return IapPopUp.IsBought(tool.iapShopType);
    }
}
