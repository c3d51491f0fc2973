/*
 * Checks the coin, gem, life and starter-pack offers. Each test sets whether the store takes
 * payment, clicks buy buttons by name, waits 0.1 s for the purchase to be processed, and then
 * reads the credited PlayerPrefs, the shown texts and the log. Store.takesPayment starts false in
 * every test, so purchases decline unless a test turns it on.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class ShopTests : SceneTest
{
    /// <summary>
    /// The starter pack credits 4000 coins and 25 gems and sets its bought flag.
    /// </summary>
    static void AssertStarterPackCredited()
    {
        Assert.Equal(4000, Pref("Coin"));
        Assert.Equal(25, Pref("Gem"));
        Assert.Equal(1, Pref("is_buy_starter_pack"));
    }

    [Fact]
    public void CoinShopShowsTheStorePricesAndEachPaidPackCreditsItsCoinsAndGems()
    {
        // The currency and prices shown come from the store, e.g. Price0 0.99 and Price5 39.99.
        Assert.Equal("USD", Text("Currency0", "CoinShop"));
        Assert.Equal("0.99", Text("Price0", "CoinShop"));
        Assert.Equal("39.99", Text("Price5", "CoinShop"));

        Store.takesPayment = true;
        foreach (var button in new[] { "500Coins", "3000Coins", "6000Coins", "juniorpack", "masterpack", "sounspack", "btnBuyStarterPack" })
            Do("click CoinShop.buyIAPs " + button);
        Do("wait 0.1");

        // Buttons are credited in list order: 2500, 4500 and 10000 coins for the three coin packs;
        // the three bundles add 50000/500, 100000/1000 and 200000/1000 coins/gems; the starter
        // pack adds 4000/25. That totals 371000 coins and 2525 gems.
        Assert.Equal(2500 + 4500 + 10000 + 50000 + 100000 + 200000 + 4000, Pref("Coin"));
        Assert.Equal(500 + 1000 + 1000 + 25, Pref("Gem"));
        Assert.Equal(1, Pref("is_buy_starter_pack"));
        Assert.Equal(1, Pref("buyAnyThing"));
    }

    [Fact]
    public void AnUnpaidPurchaseCreditsNothingAndIsLogged()
    {
        // takesPayment is still false, so the purchase is declined with PaymentDeclined logged and
        // nothing is credited, not even the buyAnyThing key.
        Do("click CoinShop.buyIAPs 500Coins", "wait 0.1");

        Assert.Equal(0, Pref("Coin"));
        Assert.False(PlayerPrefs.HasKey("buyAnyThing"));
        Assert.Contains("PurchaseFailureReason: PaymentDeclined", log.ToString());
    }

    [Fact]
    public void GemShopShowsTheStorePricesAndEachPaidPackCreditsItsGemsAndCoins()
    {
        Assert.Equal("4.99", Text("Price1", "GemShop"));

        Store.takesPayment = true;
        foreach (var button in new[] { "5Gems", "30Gems", "60Gems", "juniorpack", "masterpack", "sounspack" })
            Do("click GemShop.buyIAPs " + button);
        Do("wait 0.1");

        // The gem packs add 5, 45 and 100 gems, and the bundles the same amounts as in the coin
        // shop, for 2651 gems and 350000 coins.
        Assert.Equal(5 + 45 + 100 + 500 + 1000 + 1000, Pref("Gem"));
        Assert.Equal(50000 + 100000 + 200000, Pref("Coin"));
        Assert.Equal(1, Pref("buyAnyThing"));
    }

    [Fact]
    public void LifeShopBuysTheLifeUpgrade()
    {
        Assert.Equal("4.99", Text("lifePrice"));
        Assert.Equal("USD", Text("lifeCurrency"));

        Store.takesPayment = true;
        // The life upgrade sets Heart to 5, shows it in two texts, hides its buy button and sets
        // is_buy_life and BoostShopHeart.
        Do("click LifeShop.buyIAPs ButtonBuy", "wait 0.1");

        Assert.Equal("5", Text("numberLife"));
        Assert.False(Find("ButtonBuy").activeSelf);
        Assert.Equal(5, Pref("Heart"));
        Assert.Equal("5", Text("txtHeart"));
        Assert.Equal(1, Pref("is_buy_life"));
        Assert.Equal(1, Pref("BoostShopHeart"));
    }

    [Fact]
    public void StarterPackOnTheWinPopupIsCreditedAndTheWinPopupShownAgain()
    {
        Do("open WinPopup", "wait 0.1");
        // Here the currency and the price are joined in one text.
        Assert.Equal("USD 2.99", Text("StartPackPrice", "WinOffer"));

        Store.takesPayment = true;
        Do("click WinOffer.buyIAPs btnBuyStarterPack", "wait 0.1");

        AssertStarterPackCredited();
        // After buying, WinOffer is destroyed, WinPopup is shown again and the scene stays at
        // build index 0; the lose offer instead returns to build index 2.
        Assert.Null(Find("WinOffer"));
        Assert.True(Find("WinPopup").activeInHierarchy);
        Assert.Equal(0, UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void StarterPackOnTheLosePopupGoesBackToTheMap()
    {
        Store.takesPayment = true;
        Do("open LosePopup", "wait 0.1", "click LoseOffer.buyIAPs btnBuyStarterPack", "wait 0.1");

        Assert.Equal(4000, Pref("Coin"));
        Assert.Equal(2, UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void OfflineTheLifeShopShowsTheNoInternetPopupAndBuysNothing()
    {
        // With the network unreachable, the no-internet popup appears and the purchase is never
        // started.
        SkeletonIRVExample.reachable = false;
        Store.takesPayment = true;
        Do("click LifeShop.buyIAPs ButtonBuy", "wait 0.1");

        Assert.True(Find("NoInternetPopup(Clone)").activeInHierarchy);
        Assert.DoesNotContain("Purchasing product", log.ToString());
        Assert.Equal(0, Pref("Heart"));
    }

    [Fact]
    public void StarterPackOfferShowsItsPriceAndCreditsThePack()
    {
        Assert.Equal("USD 2.99", Text("StartPackPrice", "StarterPack"));

        Store.takesPayment = true;
        Do("click StarterPack.buyIAPs", "wait 0.1");

        AssertStarterPackCredited();
        Assert.Null(Find("StarterPack"));
    }

    [Fact]
    public void RestorePurchasesWaitsForTheStoreAndRestoresOnlyOnApplePlatforms()
    {
        // Restore fails first because the store is not yet initialized, then because LinuxPlayer
        // is not an Apple platform. On IPhonePlayer the restore credits the starter pack again, so
        // coins reach 8000 after one purchase.
        Do("open LosePopup", "click LoseOffer.RestorePurchases");
        Assert.Contains("RestorePurchases FAIL. Not initialized.", log.ToString());

        Do("click GemShop.RestorePurchases");
        Assert.Contains("RestorePurchases failed. Not supported on this platform. Current = LinuxPlayer", log.ToString());

        Application.platform = RuntimePlatform.IPhonePlayer;
        Store.takesPayment = true;
        Do("click CoinShop.buyIAPs btnBuyStarterPack", "wait 0.1", "click CoinShop.RestorePurchases", "wait 0.1");
        Assert.Equal(8000, Pref("Coin"));
        Assert.Contains("RestorePurchases continuing: True", log.ToString());
    }
}
