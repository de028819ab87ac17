using UnityEngine;

/// <summary>
/// The store. Buying the full version goes through the billing plug-in; only a paid answer unlocks.
/// </summary>
public class IapPopUp : BasePopUp
{
    public enum IapShopType
    {
        Free,
        Full_Level
    }

    public static IapPopUp Instance;

    void Awake()
    {
        Instance = this;
    }

    public static bool IsBought(IapShopType type)
    {
        return type == IapShopType.Free || PluginManager.Instance.IsPurchased(type.ToString());
    }

    public void OnClickBuy()
    {
        PluginManager.Instance.Purchase(IapShopType.Full_Level.ToString(), paid =>
        {
            if (paid)
            {
                GamePageManager.UnlockBought();
                Close();
            }
        });
    }
}
