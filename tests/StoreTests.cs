/*
 * Checks buying the full version from the store popup, with SetPaidForTest deciding whether
 * billing succeeds; Play starts every test unpaid. A paid buy has to unlock the level tool, its
 * lock icon and the icons of any open popup.
 */
using UnityEngine;
using Xunit;

public class StoreTests
{
    const string PaidTool = "Canvas/Left/FirstBar/PaidTool";

    [Fact]
    public void UnpaidTheToolsStayLockedAndTheStoreOpen()
    {
        using (var play = new Play(3))
        {
            // The shop button on the map opens the store.
            play.Load("MapPage", 3);
            play.Do("click Map/Shop");
            play.Do("wait 1");
            Assert.NotNull(play["IapPopUp(Clone)"]);
            play.Load("Level3", 12);
            // Clicking the locked paid tool opens the store; an unpaid buy logs unpaid and leaves
            // the popup, the lock and the tool status as they were.
            play.Do("click " + PaidTool);
            play.Do("wait 1");
            play.Do("click IapPopUp(Clone)/Buy");
            play.Do("wait 1");
            Assert.Contains("billing Full_Level unpaid", play.Trace);
            Assert.NotNull(play["IapPopUp(Clone)"]);
            Assert.True(play[PaidTool + "/Lock"].activeSelf);
            Assert.False(UnlockManager.instance.GetToolUnlockStatus(play[PaidTool].GetComponent<BaseTool>()));
        }
    }

    [Fact]
    public void PaidBuyingTheFullVersionUnlocksTheLevelsToolsNowAndOnTheNextStart()
    {
        using (var play = new Play(3))
        {
            // Set before loading so that the buy succeeds.
            PluginManager.Instance.SetPaidForTest(true);
            play.Load("Level3", 12);
            play.Do("click " + PaidTool);
            play.Do("wait 1");
            play.Do("click IapPopUp(Clone)/Buy");
            play.Do("wait 1");
            Assert.Contains("billing Full_Level paid", play.Trace);
            Assert.Null(play["IapPopUp(Clone)"]);
            Assert.False(play[PaidTool + "/Lock"].activeSelf);
            Assert.True(UnlockManager.instance.GetToolUnlockStatus(play[PaidTool].GetComponent<BaseTool>()));
            // After reloading the scene the tool stays unlocked, and clicking it opens no store.
            play.Load("Level3", 1);
            Assert.False(play[PaidTool + "/Lock"].activeSelf);
            play.Do("click " + PaidTool);
            play.Do("wait 1");
            Assert.Null(play["IapPopUp(Clone)"]);
        }
    }

    [Fact]
    public void PaidBuyingFromAnOpenPopupUnlocksItsToolIcons()
    {
        using (var play = new Play(2))
        {
            const string Color29 = "MakeupLisptickPopup(Clone)/Canvas/SecondBar/Content/LisptickIcons/Color_29";
            PluginManager.Instance.SetPaidForTest(true);
            play.Load("Level2", 10);
            play.Do("click Canvas/Left/FirstBar/Lipstick");
            play.Do("wait 2");
            // The buy is made while the lipstick popup is open and clears the lock on its Color_29
            // icon in place.
            Assert.True(play[Color29 + "/Lock"].activeSelf);
            play.Do("click " + Color29);
            play.Do("wait 1");
            play.Do("click IapPopUp(Clone)/Buy");
            play.Do("wait 1");
            Assert.False(play[Color29 + "/Lock"].activeSelf);
        }
    }
}
