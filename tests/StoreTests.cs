using UnityEngine;
using Xunit;

public class StoreTests
{
    [Fact]
    public void UnpaidTheStoreStaysOpenAndNothingIsBought()
    {
        using (var play = new Play())
        {
            play.Load("MapPage", 3);
            play.Do("click Map/Shop");
            play.Do("wait 1");
            play.Do("click IapPopUp(Clone)/Buy");
            play.Do("wait 1");
            Assert.Contains("billing Full_Level unpaid", play.Trace);
            Assert.NotNull(play["IapPopUp(Clone)"]);
            Assert.False(IapPopUp.IsBought(IapPopUp.IapShopType.Full_Level));
        }
    }
}
