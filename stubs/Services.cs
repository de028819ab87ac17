// Stand-in for the ads, analytics and billing plug-ins: modules are traced, ads are always asked for,
// and every purchase answers unpaid. Only a test's own call may set purchases paid.
using System;
using System.Collections.Generic;
using UnityEngine;

public class ModuleManager
{
    public static readonly ModuleManager Instance = new ModuleManager();

    public void EnterModule(string moduleName, bool showAds) => Engine.Trace("module", moduleName + (showAds ? " (ads)" : ""));
}

public class PluginManager
{
    public static readonly PluginManager Instance = new PluginManager();
    readonly HashSet<string> m_Owned = new HashSet<string>();
    bool m_PaidForTest;

    public bool IsAdRemovedByIAP => false;

    /// <summary>For tests only: purchases answer paid from now on; false also forgets what was bought.</summary>
    public void SetPaidForTest(bool paid)
    {
        m_PaidForTest = paid;
        if (!paid) m_Owned.Clear();
    }

    public bool IsPurchased(string productId) => m_Owned.Contains(productId);

    public void Purchase(string productId, Action<bool> onResult)
    {
        Engine.Trace("billing", productId + (m_PaidForTest ? " paid" : " unpaid"));
        if (m_PaidForTest) m_Owned.Add(productId);
        onResult(m_PaidForTest);
    }
}
