/*
 * Drives in-app purchases through IapCtrl and the store panels, with
 * UnityPurchasing.MarkPaidForTest deciding which product IDs succeed. The tests check price
 * labels, that an unpaid purchase grants nothing and leaves iapType at NONE, and what paid
 * products grant through the drop screen. They also cover restore on iPhone and the rejection of a
 * receipt the store never issued.
 */
using Polymer;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class StoreTests : GameTest
{
    [Fact]
    public void PricesShowAndOnlyAPaidPurchaseGrantsTheCar()
    {
        Launch();
        Send("Canvas/CarList", "BtnCars");
        Send("Canvas/NoAds", "OnBtnNoAds");
        Wait(0.1f);
        Assert.Equal(("$1.99", "$2.99", "$5.99"), (TextOf("Canvas/CarList/Price1"), TextOf("Canvas/CarList/Price2"), TextOf("Canvas/CarList/Price3")));
        Assert.Equal("$4.99", TextOf("Canvas/NoAds/Price"));

        Send("Canvas/CarList", "Buy", "6");
        Assert.Contains("OnPurchaseFailed", Log);
        // Product 6 was not marked paid, so the purchase fails and car 10 stays locked.
        Assert.Equal(0, Data.GetCarState(10));
        Assert.Equal(IAPType.NONE, Data.iapType);

        UnityPurchasing.MarkPaidForTest("com.belnevik.bp6");
        Send("Canvas/CarList", "Buy", "6");
        Assert.Equal(1, Data.GetCarState(10));
        Assert.True(Active("Canvas/CommonDrop"));
        Assert.Equal("Car10", Get<UnityEngine.UI.Image>("Canvas/CommonDrop/DropImage").overrideSprite.name);
    }

    [Fact]
    public void PaidGiftPackRemovesAdsAndGivesCoinsAndCar()
    {
        Launch();
        UnityPurchasing.MarkPaidForTest("com.belnevik.bp24");
        Send("Canvas/NoAds", "OnBtnNoAds");
        // The gift pack sets noAds, unlocks car 10, and hides the banner and the gift and store
        // buttons; its coins are checked once the drop has closed.
        Send("Canvas/NoAds", "Buy", "24");
        Assert.Equal(1, Data.noAds);
        Assert.Equal(1, Data.GetCarState(10));
        Assert.False(PolyBaseApi.isBannerShowing);
        Assert.False(Active("Canvas/BtnGift"));
        Assert.False(Active("Canvas/NoAds"));
        Wait(1.1f);
        Send("Canvas/CommonDrop", "CloseDrop");
        Assert.True(Data.coinsAmount >= 5000);

        SdkCtrl.Instance.ResetRewardState();
        // A rewarded ad still pays out with noAds set and counts as one video ad.
        SdkCtrl.Instance.ShowAds(SdkCtrl.ad_reward);
        Assert.Equal(1, SdkCtrl.isRewardAdGiven);
        Assert.Equal(1, Data.videoAdsAmount);
    }

    [Fact]
    public void RestoreOnAppleGivesBackTheCar()
    {
        Launch();
        Send("Canvas/BtnRestore", "Restore");
        Assert.Contains("Not supported on this platform", Log);
        // Restore is refused off Apple platforms; on iPhone it returns the paid car and hides the
        // restore button.
        Application.platform = RuntimePlatform.IPhonePlayer;
        UnityPurchasing.MarkPaidForTest("com.belnevik.bp6");
        Send("Canvas/BtnRestore", "Restore");
        Assert.Equal(1, Data.GetCarState(10));
        Assert.False(Active("Canvas/BtnRestore"));
        Assert.Equal(IAPType.NONE, Data.iapType);
    }

    [Fact]
    public void ProcessPurchaseGrantIdsAndInvalidReceipts()
    {
        Launch();
        IapCtrl iap = IapCtrl.Instance;
        int granted = -1;
        // Each product suffix maps to the id passed to the purchase callback: 12 gives 11, 30
        // gives 12, 24 gives 1.
        foreach ((string suffix, int id) in new[] { ("12", 11), ("30", 12), ("24", 1) })
        {
            UnityPurchasing.MarkPaidForTest("com.belnevik.bp" + suffix);
            granted = -1;
            iap.BuyProductID(int.Parse(suffix), p => granted = p);
            Assert.Equal(id, granted);
        }

        // A receipt the store never issued grants nothing.
        IStoreController store = (IStoreController)GetField(iap, "controller");
        Product product = store.products.WithID("com.belnevik.bp6");
        granted = -1;
        // The callback and iapType are set by hand because ProcessPurchase is called here without
        // BuyProductID.
        SetField(iap, "callbackPurchase", (System.Action<int>)(p => granted = p));
        Data.iapType = IAPType.PURCHASE;
        // PurchaseEventArgs is built through its non-public constructor around the bp6 product,
        // which this test never marked paid.
        Assert.Equal(PurchaseProcessingResult.Complete, iap.ProcessPurchase((PurchaseEventArgs)System.Activator.CreateInstance(typeof(PurchaseEventArgs), System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, new object[] { product }, null)));
        Assert.Equal(-1, granted);
        Assert.Contains("Invalid receipt", Log);
    }
}
