/*
 * Exercises the coin economy: rewarded ads paying coins, spending them on locked colours and
 * character slots through the virtual store, coin packs handled by the purchase processor, and how
 * the ads frequency setting spaces interstitial ads. Money is read from ZPlayerPrefs under the key
 * Money, so each assertion sees the stored balance and not a UI text.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

public class StoreTests : GameTest
{
    int Money => ZPlayerPrefs.GetInt("Money");
    PurchaseWithMoney.VirtualStore Store => Get<PurchaseWithMoney>("Initialization").mainStore;

    /// <summary>
    /// Each WatchAd click pays 50 coins, so two clicks buy a 100-coin colour and ten buy a 500-coin
    /// slot.
    /// </summary>
    void WatchAds(int count)
    {
        for (int i = 0; i < count; i++) Click("WatchAd");
    }

    [Fact]
    public void ColoursAreBoughtWithCoinsFromAdsOnceEnough()
    {
        Start();
        Click("Edit", "test0");
        // A locked colour shows a padlock, has its setter disabled and shows its price in its
        // first child text.
        Assert.Equal("Padlock", Get<Image>("Red").sprite.name);
        Assert.False(Get<ColorSetter>("Red").enabled);
        Assert.Equal("100", TextOf("Red/0"));
        // Clicking a locked colour only opens the confirm panel; with no coins, Yes leaves the
        // money at 0 and the colour locked, and the current colour stays white.
        Click("Red");
        Assert.Equal(Color.white, Get<EditMode>("EditModeManager").currentColor);
        Assert.True(Active("ColorConfirmPanel"));
        Assert.Equal("100", TextOf("ColorConfirmPanel/0"));
        Assert.Equal(Color.red, Get<Image>("ColorConfirmPanel").color);
        Click("Yes");
        Assert.Equal(0, Money);
        Assert.Equal("Padlock", Get<Image>("Red").sprite.name);
        Click("Done");
        WatchAds(2);
        Wait(1);
        Assert.Equal("100", TextOf("Money"));
        // With 100 coins the purchase takes the whole balance, removes the padlock and disables
        // the button; clicking it again selects red without the panel.
        Click("Edit", "test0");
        Click("Red");
        Click("Yes");
        Assert.Equal(0, Money);
        Assert.Null(Get<Image>("Red").sprite);
        Assert.False(Get<Button>("Red").interactable);
        Click("Red");
        Assert.False(Active("ColorConfirmPanel"));
        Assert.Equal(Color.red, Get<EditMode>("EditModeManager").currentColor);
        // After a restart the colour is still unlocked, yet the text unlock1 does not appear in
        // the prefs file.
        Start();
        Click("Edit", "test0");
        Assert.Null(Get<Image>("Red").sprite);
        Assert.DoesNotContain("unlock1", File.ReadAllText(prefsFile));
    }

    [Fact]
    public void CharacterSlotsAreBoughtAndThenShowTheirDrawing()
    {
        Start();
        // 500 coins exactly match the test2 price, so buying it leaves 0, enables the slot and
        // shows its 10-pixel-wide drawing, while test3 stays locked.
        WatchAds(10);
        Click("Fight");
        Assert.False(Get<Button>("test2").interactable);
        Assert.Equal("500", TextOf("test2/0"));
        Assert.Null(Get<Image>("test2").material.mainTexture);
        Click("test2");
        Assert.True(Active("CharConfirmPanel"));
        Assert.Equal("500", TextOf("CharConfirmPanel/0"));
        Click("Yes");
        Assert.Equal(0, Money);
        Assert.True(Get<Button>("test2").interactable);
        Assert.Equal(10, ((Texture2D)Get<Image>("test2").material.mainTexture).width);
        Assert.False(Get<Button>("test3").interactable);
    }

    [Fact]
    public void VirtualStoreRefusesWhenShortOrOwnedAndPricesUnknownNamesAtZero()
    {
        Start();
        // With no coins the purchase fails; with 550 it costs 500 and leaves 50; a second try is
        // refused as already owned and leaves the money alone. An unknown name is priced 0, and
        // buying it succeeds without charging.
        Assert.False(Store.PurchaseProductByName("test3"));
        ZPlayerPrefs.SetInt("Money", 550);
        Assert.True(Store.PurchaseProductByName("test3"));
        Assert.Equal(50, Money);
        ZPlayerPrefs.SetInt("Money", 550);
        Assert.False(Store.PurchaseProductByName("test3"));
        Assert.Equal(550, Money);
        Assert.Equal(0, Store.GetProductPriceByName("nothing"));
        Assert.True(Store.PurchaseProductByName("nothing"));
        Assert.Equal(550, Money);
    }

    [Fact]
    public void CoinPacksShowTheirAmountAndBuyingAnswersUnpaid()
    {
        Start();
        Click("Store");
        // Pack option1 shows 800 coins and an empty second text; clicking it logs one
        // purchaseFailed event with PaymentDeclined, adds nothing and keeps the packs menu open.
        Assert.Equal("800", TextOf("Option1/0"));
        Assert.Equal("", TextOf("Option1/1"));
        Click("Option1");
        Assert.Single(output.ToString().Split('\n'), l => l.Contains("Analytics event purchaseFailed") && l.Contains("option1, failureReason: PaymentDeclined}"));
        Assert.Equal(0, Money);
        Assert.True(Active("CoinPacks"));
    }

    [Fact]
    public void APaidAnswerAddsEachPacksCoins()
    {
        Start();
        Click("Store");
        var purchaser = Get<IAPPurchaser>("Initialization");
        int total = 0;
        // Each pack's coins add to the running total. Ids the controller lacks get a bare Product
        // built in place, so option9 still reaches ProcessPurchase, which returns Complete, adds
        // nothing and logs one unrecognized-product line.
        foreach (var (product, coins) in new[] { ("option0", 200), ("option1", 800), ("option2", 1500), ("option3", 2000), ("option9", 0) })
        {
            purchaser.SetCurrentMenu(Find("CoinPacks"));
            Product bought = purchaser.m_StoreController.products.WithID(product) ?? new Product { definition = new ProductDefinition { id = product } };
            Assert.Equal(PurchaseProcessingResult.Complete, purchaser.ProcessPurchase(new PurchaseEventArgs(bought)));
            total += coins;
            Assert.Equal(total, Money);
        }
        Assert.Equal(1, Count("ProcessPurchase: FAIL. Unrecognized product: 'option9'"));
    }

    [Fact]
    public void RewardedAdsPayOnlyWhenFinished()
    {
        Start();
        var ads = Get<AdsManager>("Initialization");
        // HandleShowResult is private, so reflection calls it directly; skipped and failed results
        // pay nothing, while an ad finished through the button pays 50 and logs one rewardedVideo.
        var handle = typeof(AdsManager).GetMethod("HandleShowResult", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
        handle.Invoke(ads, new object[] { ShowResult.Skipped });
        handle.Invoke(ads, new object[] { ShowResult.Failed });
        Assert.Equal(0, Money);
        Click("WatchAd");
        Assert.Equal(50, Money);
        Assert.Equal(1, Count("Advertisement shown: rewardedVideo"));
    }

    [Fact]
    public void AdsFrequencySetsHowManyFinishedGamesPassBetweenInterstitials()
    {
        Start();
        Click("OpenSettings");
        // Option 0 is logged as Every1Games but stored as 0. Escaping out of each Endless game
        // then shows an interstitial after every second game: game / 2 gives one after game 2 and
        // another after game 4.
        Click("AdsDropdown", "0");
        Assert.Equal(1, Count("Analytics event adsFrequency {adsFreq: Every1Games}"));
        Assert.Equal(0, PlayerPrefs.GetInt("adsFrequency"));
        Click("CloseSettings");
        for (int game = 1; game <= 4; game++)
        {
            Click("Endless", "test0");
            Input.SetKey(KeyCode.Escape, true);
            Engine.Step();
            Input.SetKey(KeyCode.Escape, false);
            Assert.Equal(game / 2, Count("Advertisement shown: video"));
        }
        Click("OpenSettings");
        // With option 5, ten more finished games add no interstitial, while setting the stored
        // value to 3 lets six games add exactly one.
        Click("AdsDropdown", "5");
        var ads = Get<AdsManager>("Initialization");
        for (int game = 0; game < 10; game++) ads.FairAds();
        Assert.Equal(2, Count("Advertisement shown: video"));
        PlayerPrefs.SetInt("adsFrequency", 3);
        for (int game = 0; game < 6; game++) ads.FairAds();
        Assert.Equal(3, Count("Advertisement shown: video"));
    }
}
