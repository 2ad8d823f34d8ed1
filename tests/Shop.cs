/*
 * Plays the shop, gold packs, free gold, ads, offers, daily reward, rate us, share, house-ad
 * banner and network time as a player would. Each test starts the game through Game.Start or
 * NewGame, drives it with typed command lines passed to Do, and reads the results back through
 * Commands.Find and the game's static objects. Balance.golds, OfferChecker.Instance,
 * StandInStore.Paid, PlayerPrefs and the environment variables are shared across tests, so any
 * test that changes a setting puts it back in a finally block. The helpers at the end read labels,
 * count items, and move the network clock or the daily reward's due time.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Host;
using PelteTra.Unity.Api;
using Survival.Interface.Game.Offer;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;
using static Typed;

// The shop, gold packs, free gold and ads, offers, the daily reward and reminders, rate us and
// share, the house-ad banner and network time, as a player reaches them in the host's scene.
public class ShopTests
{
    #region jobs

    /// <summary>
    /// The bundle costs 90, so starting from 100 the buy leaves 100 - 90 = 10 gold. Those 10 gold
    /// are then too few for the first weapon.
    /// </summary>
    [Fact]
    public void TheShopSellsItemsForGoldByCategory()
    {
        NewGame();
        // The balance is set directly so the buy does not depend on what a new game earns.
        Balance.golds = 100;
        // The path goes inventory, shop tab, Other category, then two steps forward through that
        // category's list. The asserts expect the third entry to be the starter bundle.
        Do("click BtnInventory", "click ToggleShop", "click ToggleOther", "click btnNext", "click btnNext");
        Assert.Equal("Starter bundle", Text("PanelShopItemSelect/textName"));
        Assert.Equal("90", Text("PanelShopItemSelect/textCost"));

        Do("click PanelShopItemSelect/btnInfo");
        Assert.Equal("Gel", Text("PanelShopItemIngredients/Content/Item_0/textName"));
        Assert.Equal("10", Text("PanelShopItemIngredients/Content/Item_0/textCount"));
        Assert.Equal("Torch", Text("PanelShopItemIngredients/Content/Item_1/textName"));

        // The counts are taken before the buy, so the checks after the claim are relative to
        // whatever the new game already holds.
        int gel = Count("Gel"), torch = Count("Torch");
        // Gold leaves at once and the shop's own gold label follows it. The items arrive only with
        // btnClaim.
        Do("click PanelShopItemSelect/btnBuy");
        Assert.Equal(10, Balance.golds);
        Assert.Equal("10", Text("PanelShopItem/textCountGold"));
        Do("click btnClaim");
        Assert.Equal(gel + 10, Count("Gel"));
        Assert.Equal(torch + 1, Count("Torch"));

        // 10 gold buys no weapon: the buy button is not offered, and the gold button is.
        string screen = Do("click ToggleWeapons", "screen");
        Assert.Contains("[Canvas/PanelOption/PanelShop/PanelShopItem/PanelShopItemSelect/textName] Wooden sword", screen);
        Assert.DoesNotContain("PanelShopItemSelect/btnBuy", screen);
        Assert.Contains("(button) Canvas/PanelOption/PanelShop/PanelShopItem/btnAddCoin", screen);

        // Calling SelectItem by name also switches the category toggle to the item's own category.
        Do("click PanelOption/btnClose", "call PanelShop.SelectItem Key");
        Assert.Equal("Key", Text("PanelShopItemSelect/textName"));
        Assert.True(Commands.Find("PanelShopItem/ToggleOther").GetComponent<Toggle>().isOn);
    }

    [Fact]
    public void GoldPacksShowTheStorePriceAndAnUnpaidPurchaseGrantsNothing()
    {
        NewGame();
        // Item_1 is the 3000-gold pack, and its price is the one the store reports.
        string screen = Do("click BtnInventory", "click ToggleShop", "click ToggleGold", "screen");
        Assert.Contains("[Canvas/PanelOption/PanelShop/PanelShopGold/Content/Item_1/textCurrencyAdd] 3000", screen);
        Assert.Contains("[Canvas/PanelOption/PanelShop/PanelShopGold/Content/Item_1/textCost] $0.99", screen);

        // With StandInStore.Paid left false, the store call comes back unpaid. No reward panel
        // opens, no gold arrives and no purchase record is written.
        string log = Do("click PanelShopGold/Content/Item_1", "log");
        Assert.Contains("purchase of gold_3000 not paid", log);
        Assert.Equal(0, Balance.golds);
        Assert.False(Commands.Find("RewardPanel").activeSelf);
        Assert.Empty(IAPData.Load().buyList);

        // Opening the tab again re-issues paid purchases that were never granted: there are none.
        Do("click ToggleItems", "click ToggleGold");
        Assert.False(Commands.Find("RewardPanel").activeSelf);
        Assert.Equal(0, Balance.golds);
    }

    [Fact]
    public void AVideoGivesFiftyGoldAndTheReturnFromItAnInterstitial()
    {
        NewGame();
        // btnFree plays a rewarded video that pays 50 gold straight away.
        Do("click BtnInventory", "click ToggleShop", "click ToggleGold", "click PanelShopGold/btnFree");
        Assert.Equal(50, Balance.golds);
        Assert.Equal("50", Text("PanelShopGold/textCountGold"));
        // The video covers the app; back from it, the game shows an interstitial that pays its coins.
        string log = Do("frames 8", "log");
        Assert.Contains("AppMetrica event: Banner {\"Rewarded Video\":\"Get gold in shop\"}", log);
        Assert.Contains("AppMetrica event: Banner {\"Interstitial\":\"After reward\"}", log);
        Assert.Equal(60, Balance.golds);

        // RewardGold opens the reward panel with the amount. Yes goes through a rewarded video,
        // and the balance moves from 60 to 110.
        Do("call WorldEvents.RewardGold 30");
        Assert.Equal("+30", Text("PanelReward/panel/textCount"));
        Do("click PanelReward/panel/btnYes");
        Assert.Equal(110, Balance.golds);
        Assert.Contains("Ads stand-in: showing rewarded video", Do("log"));
    }

    [Fact]
    public void InterstitialsShowOnTheFifthCloseOfThePauseMenuOnAReturnAndAfterTheNoAdsCountdown()
    {
        NewGame();
        // Each pass opens and closes the pause menu. The fifth close shows an interstitial, which
        // pays 10 gold and resets hideCounter to 0 so the count starts again.
        for (int i = 1; i <= 5; i++) Do("click BtnInventory", "click PanelOption/btnClose");
        Assert.Equal(10, Balance.golds);
        Assert.Equal("0", Do("get PanelOption.hideCounter").Trim());
        Assert.Contains("Ads stand-in: interstitial shown", Do("frames 4", "log"));

        // The return from that ad shows none; a later return to the app does.
        Do("call DoOnMainThread.OnApplicationFocus false", "call DoOnMainThread.OnApplicationFocus true");
        Assert.Equal(20, Balance.golds);

        // Five minutes after the scene starts, a countdown of nine seconds, then an ad.
        Do("wait 300");
        Assert.True(Commands.Find("NoAdsOffer/panel").activeSelf);
        Assert.StartsWith("An ad starts in ", Text("NoAdsOffer/panel/textTimer"));
        Do("wait 10");
        Assert.False(Commands.Find("NoAdsOffer/panel").activeSelf);
        Assert.Equal(30, Balance.golds);
    }

    [Fact]
    public void TheOfferWindowBrowsesSellsForGoldAndKeepsItsState()
    {
        // A fresh directory keeps the saved offer file to this test's own run.
        string dir = NewDir();
        NewGame(dir);
        // A new game opens the offer window over the play.
        Assert.True(OfferWasShown);
        // With 120 gold, the 100-gold starter offer leaves 20 after the buy.
        Balance.golds = 120;
        // The offer button pulses its indicator while some offer has not been looked at.
        Assert.True(Commands.Find("btnOpenOffer/Indicator").activeSelf);
        // The two-second wait lets the window open. While it is open the game is paused at
        // timeScale 0.
        Do("click btnOpenOffer", "wait 2");
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal("offer_starter", Selected());
        Assert.Equal("Starter offer", Text("InterfaceVariant0/TextOffer"));
        Assert.Equal("100", Text("InterfaceVariant0/NotRewardedContainer/TextCost"));
        // Prev is off on the first offer, so a tap there does nothing.
        Assert.Equal((false, true), Scrolls());
        Do("click BtnPrev");
        Assert.Equal(0, OfferChecker.Instance.OfferIndex.Value);

        Do("click BtnNext");
        Assert.Equal("noads", Selected());
        Assert.Equal("0.99 USD", Text("InterfaceVariant0/NotRewardedContainer/TextCost"));
        // Its own tile, the 500 gold, and no old price.
        Assert.Equal("x500", Text("InterfaceVariant0/OfferGoodBox0/GoodAmount"));
        Assert.False(Commands.Find("InterfaceVariant0/OldCostContainer").activeSelf);
        Do("click BtnPrev");
        // Both offers have now been shown, so nothing is left unseen and the indicator goes out.
        Assert.False(Commands.Find("btnOpenOffer/Indicator").activeSelf);

        // A reward's details: the first tile is the 50 gold.
        Do("click OfferGoodBox0/btnInfo");
        Assert.Equal("Gold", Text("RewardItemInfo/textItemName"));
        Assert.Equal("50", Text("RewardItemInfo/textItemCount"));
        Do("click RewardItemInfo/btnClose");

        int axes = Count("StoneAxe");
        // The buy takes 100 of the 120 gold. The claim then adds the offer's 50 gold and one
        // StoneAxe: 20 + 50 = 70.
        Do("click InterfaceVariant0/NotRewardedContainer/btnBuy");
        Assert.Equal(20, Balance.golds);
        Do("click btnClaim");
        Assert.Equal(70, Balance.golds);
        Assert.Equal(axes + 1, Count("StoneAxe"));
        // The bought offer leaves the presented list, and the selection moves to the one that
        // remains.
        Assert.Equal("noads", Selected());
        Assert.DoesNotContain(OfferChecker.Instance.PresentedOffers, o => o.Name == "offer_starter");
        // One offer is left: both scroll buttons are off.
        Assert.Equal((false, false), Scrolls());
        Do("click PanelOfferBuy/btnClose");
        Assert.Equal(1f, Time.timeScale);

        // SaveGame writes the bought offers to data/currentOffers.xml under the game directory.
        // Restarting on the same directory shows the starter is read back as bought and is not
        // offered again.
        Do("call SaveManager.SaveGame");
        Assert.Contains("offer_starter", File.ReadAllText(Path.Combine(dir, "data", "currentOffers.xml")));
        Game.Start(dir);
        Assert.Contains(OfferChecker.Instance.BuyedOffers, o => o.Name == "offer_starter");
        Assert.DoesNotContain(OfferChecker.Instance.PresentedOffers, o => o.Name == "offer_starter");
    }

    [Fact]
    public void TheDailyRewardCountsUpTheDaysGoldAndATapSkipsTheCount()
    {
        string dir = NewDir();
        Do("log");
        Game.Start(dir);
        // The first run only sets the first reward an hour ahead; the reminders are set for the day.
        Assert.False(Commands.Find("PushController").activeSelf);
        string log = Do("log");
        Assert.Contains("notification 0 \"Daily reward\"", log);
        Assert.Contains("then every 86400 s: Come back to the island.", log);

        // Setting the next push time to 0 puts it in the past, so the next start treats the reward
        // as due.
        RewardFallsDue();
        Game.Start(dir);
        Assert.True(Commands.Find("PushController/Content").activeSelf);
        Assert.Equal("Day 1", Text("PushController/Content/DayNumber0"));
        // Row 6 is the seventh day and shows its 1200 gold.
        Assert.Equal("1200", Text("PushController/Content/RewardCount6"));
        Assert.True(Commands.Find("PushController/Content/CurrentDay0").activeSelf);
        // The first tap starts the count. After three frames the label is part way, between 1 and
        // 99, and the balance is still 0, because the gold is added only when the count ends.
        Do("tap 500 500", "frames 3");
        int counted = int.Parse(Text("PushController/CurrentGold"));
        Assert.InRange(counted, 1, 99);
        Assert.Equal(0, Balance.golds);
        // A second tap skips the count: the full 100 is credited at once and the panel closes.
        Do("tap 500 500", "wait 1");
        Assert.Equal(100, Balance.golds);
        Assert.False(Commands.Find("PushController").activeSelf);

        // The second due day checks off day one and marks day two. Its 200 gold counted to the end
        // gives 100 + 200 = 300.
        RewardFallsDue();
        Game.Start(dir);
        Assert.True(Commands.Find("PushController/Content/Checkmark0").activeSelf);
        Assert.True(Commands.Find("PushController/Content/CurrentDay1").activeSelf);
        Do("tap 500 500", "wait 5");
        Assert.Equal(300, Balance.golds);
        Assert.Equal("300", Text("PushController/CurrentGold"));
    }

    [Fact]
    public void RateUsSendsHighRatingsToTheStoreAndThanksTheOthers()
    {
        NewGame();
        // Stars are numbered from 0. Tapping Star3 lights Star0 through Star3, which is four
        // stars, and the rating stored is the index, 3.
        Do("call AltarController.ActivateButton", "click PanelRateUs/Star3");
        Assert.Equal(4, Enumerable.Range(0, 5).Count(i => Commands.Find("PanelRateUs/Star" + i + "/Lit").activeSelf));
        // A rating of 3 opens the store page, closes the panel and does not come back on later
        // triggers in this run.
        Do("click PanelRateUs/RateButton");
        Assert.Equal(3, MyGameManager.rateUs);
        Assert.StartsWith("market://", Application.LastOpenedURL);
        Assert.False(Commands.Find("PanelRateUs").activeSelf);
        Do("call AltarController.ActivateButton");
        Assert.False(Commands.Find("PanelRateUs").activeSelf);

        Game.Start();
        // After a restart the panel can be shown again. A rating of 1 stays in the game and shows
        // the thanks panel instead of the store.
        Do("call WorldEvents.ShowRateUs", "click PanelRateUs/Star1", "click PanelRateUs/RateButton");
        Assert.Equal(1, MyGameManager.rateUs);
        Assert.True(Commands.Find("PanelRateUs/ThanksPanel").activeSelf);
        Do("click ThanksPanel/btnThanks");
        Assert.False(Commands.Find("PanelRateUs").activeSelf);
    }

    [Fact]
    public void ShareSendsTheDaysSurvivedOrAScreenshot()
    {
        NewGame();
        // The share text is built from daysCount at the moment the button is pressed.
        MyPlayer.instance.daysCount = 4;
        Do("click HUD/btnShare");
        Assert.Equal("You have survived 4 days!", Text("PanelShare/Main"));
        // The share panel pauses the game. Sending the share restores timeScale 1 and closes the
        // panel.
        Assert.Equal(0f, Time.timeScale);
        Assert.Contains("Share stand-in: would share \"Share\": I have survived 4 days in Survival Game!\nhttps://play.google.com/store/apps/details?id=com.example.reviewgame", Do("click PanelShare/btnShare", "log"));
        Assert.Equal(1f, Time.timeScale);
        Assert.False(Commands.Find("PanelShare").activeSelf);

        // The screen share takes a 1920x1080 capture. The one-second wait lets it finish before
        // the log is read.
        Assert.Contains("with a 1920x1080 image: Look at my island!", Do("click HUD/btnShareScreen", "wait 1", "log"));
    }

    [Fact]
    public void TheBannerClosesLoadsAgainAndKeepsItsImageInTheCache()
    {
        Game.Start();
        // LoadAndShowAds loads a banner and shows it. Until polls until the banner canvas is
        // active, and the banner pauses the game while it is up.
        Do("log", "call QuariToExample.LoadAndShowAds");
        Until(() => Commands.Find("QuariTo/QuariToCanvas").activeSelf);
        Assert.Equal(0f, Time.timeScale);
        // Counting "Is Load" lines before the close lets the next Until tell when the reload has
        // finished.
        int loads = Logged("Is Load");
        string log = Do("log", "click QuariToCanvas/Banner/btnClose");
        Until(() => Logged("Is Load") > loads);
        log = Do("log");
        Assert.Equal(1f, Time.timeScale);
        Assert.False(Commands.Find("QuariTo/QuariToCanvas").activeSelf);
        // The reload takes the picture from the cache: only the banner is asked for.
        Assert.Contains("Banner closed", log);
        Assert.Contains("Banner server: /load", log);
        // The picture was cached under persistentDataPath by the first load, so the reload asks
        // the server only for the banner and never for the image.
        Assert.DoesNotContain("/image", log);
        Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "QuariTo", "banners", "blank.jpg")));
        // ShowAds shows the banner that is already loaded, without a new load.
        Do("call QuariToExample.ShowAds");
        Until(() => Commands.Find("QuariTo/QuariToCanvas").activeSelf);
    }

    [Fact]
    public void AShowWithNoBannerLoadedIsReportedAsFailed()
    {
        Game.Start();
        // The variable is saved so the finally block can put the server address back for the tests
        // that follow.
        string setting = Environment.GetEnvironmentVariable("QUARITO_SERVER_URL");
        try
        {
            // Without the server a load fails and leaves no banner; a show then fails at once.
            Environment.SetEnvironmentVariable("QUARITO_SERVER_URL", null);
            Do("call QuariToExample.LoadAds");
            Until(() => Logged("Banner load: False") > 0);
            // A nullable bool tells "no answer yet" (null) apart from an answer of false.
            bool? shown = null;
            QuariTo.Show().OnShow(s => shown = s);
            Until(() => shown != null);
            Assert.False(shown);
        }
        finally
        {
            Environment.SetEnvironmentVariable("QUARITO_SERVER_URL", setting);
        }
    }

    [Fact]
    public void NetworkTimeComesFromTheLocalServerAndWithoutAnAnswerTheOffersWait()
    {
        Game.Start();
        Assert.True(MyNetworkTime.Instance.isNetworkTime);
        // The network time has to lie within five seconds of the local clock.
        Assert.InRange((MyNetworkTime.Instance.GetTimeUTC() - DateTime.Now).TotalSeconds, -5, 5);
        Assert.True(Commands.Find("HUD/btnOpenOffer").activeSelf);

        string setting = Environment.GetEnvironmentVariable("NTP_SERVER");
        try
        {
            // FreeUdpPort returns a loopback port that nothing listens on, so the time query gets
            // no reply. GetNetworkTime then returns NISTDate.UTC_TIME.
            Environment.SetEnvironmentVariable("NTP_SERVER", "127.0.0.1:" + FreeUdpPort());
            Assert.Equal(NISTDate.UTC_TIME, NISTDate.GetNetworkTime());
            string dir = NewDir();
            Game.Start(dir);
            // A new game started without network time has no offer button and refuses to show an
            // offer.
            Do("click btnNew", "click PanelNewGame/Slot0", "click DiffWindow/btnEasy", "click TutorialWindow/btnNo", "wait 3");
            Assert.False(MyNetworkTime.Instance.isNetworkTime);
            Assert.Equal(NISTDate.UTC_TIME, MyNetworkTime.Instance.GetTimeUTC());
            Assert.False(Commands.Find("HUD/btnOpenOffer").activeSelf);
            Do("call PanelOfferBuy.Show noads");
            Assert.False(Commands.Find("PanelOfferBuy").activeSelf);
            Do("call SaveManager.SaveGame");

            // The next start has the time: the first launch is taken from it, so the auto offers
            // still wait their minute.
            Environment.SetEnvironmentVariable("NTP_SERVER", setting);
            Game.Start(dir);
            Assert.InRange((OfferChecker.Instance.FirstTimeLaunch - DateTime.Now).TotalSeconds, -5, 5);
            Assert.Empty(OfferChecker.Instance.ActiveOffers);
        }
        finally
        {
            Environment.SetEnvironmentVariable("NTP_SERVER", setting);
        }
    }

    #endregion

    #region rules

    [Fact]
    public void APaidPackIsNotGrantedWhileItsReceiptCannotBeChecked()
    {
        NewGame();
        try
        {
            // Paid makes the store report a payment. The finally block resets it so the other
            // tests see unpaid purchases.
            StandInStore.Paid = true;
            Do("click BtnInventory", "click ToggleShop", "click ToggleGold", "click PanelShopGold/Content/Item_2");
            // The receipt is checked against the store's key, which this build does not hold: the
            // purchase is kept as not issued and nothing is granted, now or when the tab opens again.
            IAPDataInfo record = Assert.Single(IAPData.Load().buyList);
            Assert.Equal("gold_1000_noads", record.productName);
            Assert.False(record.isIssued);
            Do("click ToggleItems", "click ToggleGold");
            Assert.False(Commands.Find("RewardPanel").activeSelf);
            Assert.Equal(0, Balance.golds);
        }
        finally
        {
            StandInStore.Paid = false;
        }
    }

    [Fact]
    public void TheOfferChainChargesItsGoldAndOnlyWhenItIsThere()
    {
        NewGame();
        // 99 is one short of the starter's 100. The buy is refused, nothing is charged, no reward
        // panel opens and the selection stays.
        Balance.golds = 99;
        Do("click btnOpenOffer", "wait 2", "click InterfaceVariant0/NotRewardedContainer/btnBuy");
        Assert.Equal(99, Balance.golds);
        Assert.False(Commands.Find("RewardPanel").activeSelf);
        Assert.Equal("offer_starter", Selected());

        Balance.golds = 100;
        // With 100 gold the buy leaves 0, and the offer's 50 gold makes 50.
        Do("click InterfaceVariant0/NotRewardedContainer/btnBuy", "click btnClaim");
        Assert.Equal(50, Balance.golds);

        // The builder's offer follows the starter's after a pause of one to two minutes, priced in
        // gold; bought, it ends the chain.
        Assert.DoesNotContain(OfferChecker.Instance.PresentedOffers, o => o.Name == "offer_builder");
        // The builder's offer appears one to two minutes after the starter is bought. 121 s passes
        // both bounds.
        NetworkTimePasses(121);
        Assert.Contains(OfferChecker.Instance.PresentedOffers, o => o.Name == "offer_builder");
        Do("call PanelOfferBuy.Show offer_builder", "wait 2");
        Assert.Equal("offer_builder", Selected());
        // With 50 gold the builder's offer, priced at 150, cannot be bought, so no reward panel
        // opens.
        Do("click InterfaceVariant2/NotRewardedContainer/btnBuy");
        Assert.False(Commands.Find("RewardPanel").activeSelf);
        Balance.golds = 150;
        int walls = Count("WoodWall"), floors = Count("WoodFloor");
        // The floors drawn by weight after the walls given outright: the walls are given once.
        OfferChecker.Instance.SelectedOffer.Value.ValuableRewards.Items[1].Weight = 1;
        Do("click InterfaceVariant2/NotRewardedContainer/btnBuy", "click btnClaim");
        // 150 - 150 = 0 after the builder's price.
        Assert.Equal(0, Balance.golds);
        Assert.Equal(walls + 5, Count("WoodWall"));
        Assert.Equal(floors + 5, Count("WoodFloor"));
        Assert.DoesNotContain(OfferChecker.Instance.PresentedOffers, o => o.Name == "offer_builder");
    }

    [Fact]
    public void AutoOffersRollAfterTheFirstMinuteExpireAndCountTheirVideos()
    {
        NewGame();
        OfferChecker checker = OfferChecker.Instance;
        // A list left with no offers does not keep the lists after it from rolling.
        checker.AutoOfferLists.Insert(0, new IndividualOffersCollection { Name = "emptied", IndividualAutoOffers = new Offer[0] });
        // 30 s is inside the first minute, so nothing is rolled. 30 + 31 = 61 s is past it, and
        // exactly one offer is active.
        NetworkTimePasses(30);
        Assert.Empty(checker.ActiveOffers);
        NetworkTimePasses(31);
        Offer active = Assert.Single(checker.ActiveOffers);

        // Each roll lasts its half hour; the list then rests 10 to 20 minutes before the next.
        for (int roll = 0; active.Name != "offer_ads_stones"; roll++)
        {
            Assert.True(roll < 40, "the video offer was never rolled");
            // 1801 s is just past the half-hour life of a roll, so the active offer expires.
            NetworkTimePasses(1801);
            Assert.Empty(checker.ActiveOffers);
            DateTime next = checker.AutoOfferLists.Single(l => l.Name == "auto").NextStart;
            // The list's rest is 10 to 20 minutes. Moving the clock 1201 s afterwards always
            // reaches the next roll.
            Assert.InRange((next - MyNetworkTime.Instance.GetTimeUTC()).TotalSeconds, 590, 1200);
            NetworkTimePasses(1201);
            active = Assert.Single(checker.ActiveOffers);
        }
        // The video offer starts with 3 videos.
        Assert.Equal(3, active.AdsProperty.CurrentCount);

        Do("call PanelOfferBuy.Show offer_ads_stones", "wait 2");
        Assert.Equal("offer_ads_stones", Selected());
        Assert.True(Commands.Find("InterfaceVariant3/WatchButton").GetComponent<Button>().interactable);
        int stones = Count("Stone");
        // Watching one video and claiming gives 30 stones. The count drops from 3 to 2, DelayStop
        // is set about a minute ahead, and the offer leaves the presented list.
        Do("click InterfaceVariant3/WatchButton", "click btnClaim");
        Assert.Equal(stones + 30, Count("Stone"));
        Assert.Contains("Ads stand-in: showing rewarded video", Do("log"));
        // One video fewer this hour and a minute's wait before the next; a watched offer closes
        // as a bought one does.
        Assert.Equal(2, active.AdsProperty.CurrentCount);
        Assert.InRange((active.AdsProperty.DelayStop - MyNetworkTime.Instance.GetTimeUTC()).TotalSeconds, 55, 60);
        Assert.DoesNotContain(checker.PresentedOffers, o => o.Name == "offer_ads_stones");
    }

    [Fact]
    public void APaidOfferIsMarkedBoughtThoughAnotherIsSelected()
    {
        NewGame();
        Do("click btnOpenOffer", "wait 2", "click PanelOfferBuy/btnClose");
        Assert.Equal("offer_starter", Selected());
        // The store reports a checked purchase of the no-ads offer while the starter is selected.
        WorldEvents.BuyItem("noads");
        Do("click btnClaim");
        // noads gives 500 gold and turns off ads. The starter offer stays offered and is not
        // bought.
        Assert.Equal(500, Balance.golds);
        Assert.True(Balance.noAds);
        Assert.Contains(OfferChecker.Instance.BuyedOffers, o => o.Name == "noads");
        Assert.DoesNotContain(OfferChecker.Instance.BuyedOffers, o => o.Name == "offer_starter");
        Assert.Contains(OfferChecker.Instance.PresentedOffers, o => o.Name == "offer_starter");
    }

    [Fact]
    public void WithAdsBoughtOffTheOfferButtonStaysForTheOffersLeft()
    {
        string dir = NewDir();
        // The first start creates the save. The second start, with ads already bought off, leaves
        // only the starter offer, and the button stays because an offer remains.
        Game.Start(dir);
        Balance.noAds = true;
        Game.Start(dir);
        Assert.Equal("offer_starter", Assert.Single(OfferChecker.Instance.PresentedOffers).Name);
        Assert.True(OfferChecker.Instance.HasOffers.Value);
        Assert.True(Commands.Find("HUD/btnOpenOffer").activeSelf);
    }

    [Fact]
    public void TheDailyRewardIsLeftOutOnTheAppleStore()
    {
        string dir = NewDir();
        Game.Start(dir);
        RewardFallsDue();
        Game.Start(dir);
        GameObject push = Commands.Find("PushController");
        // The scene's daily-reward object is turned off, and the market is set before cloning. The
        // clone starts inactive and runs its startup only on SetActive(true), so it sees the IOS
        // market.
        push.SetActive(false);
        BuildSettings.Market = TargetMarket.IOS;
        GameObject copy = UnityEngine.Object.Instantiate(push);
        copy.SetActive(true);
        // Even after a tap and five seconds, the copy shuts itself off and grants no gold.
        Do("frames 2", "tap 500 500", "wait 5");
        Assert.False(copy.activeSelf);
        Assert.Equal(0, Balance.golds);
    }

    #endregion

    #region helpers

    /// <summary>
    /// Reads the text of the UI Text component on the object found by path.
    /// </summary>
    static string Text(string path) => Commands.Find(path).GetComponent<Text>().text;

    /// <summary>
    /// Maps an item name to its template's itemId, then counts that template in the player's items.
    /// </summary>
    static int Count(string item) =>
        MyPlayer.instance.items.GetItemCountByTemplateId(ParseObjects.instance.items.GetTemplate(item).itemId);

    /// <summary>
    /// Returns null when no offer is selected.
    /// </summary>
    static string Selected() => OfferChecker.Instance.SelectedOffer.Value?.Name;
    static (bool, bool) Scrolls() => (PanelOfferBuy.Instance.BtnPrev.interactable, PanelOfferBuy.Instance.BtnNext.interactable);

    /// <summary>The network clock moves on, and the offers' five-second check runs.</summary>
    static void NetworkTimePasses(int seconds)
    {
        // Only the network clock moves. The wait lets the offers' periodic check see the new time
        // before the test reads the offer lists.
        MyNetworkTime.Instance.networkTime = MyNetworkTime.Instance.networkTime.AddSeconds(seconds);
        Do("wait 5");
    }

    /// <summary>The time of the next daily reward comes (an hour after the first run, a day after a reward).</summary>
    static void RewardFallsDue()
    {
        // A due time of 0 is already past. PlayerPrefs.Save writes it out so the next Game.Start
        // reads it.
        PlayerPrefsX.SetLong("NextPushTime", 0L);
        PlayerPrefs.Save();
    }

    static int Logged(string text)
    {
        // Locks the shared line list while counting, so lines added by other threads do not change
        // it mid-count.
        lock (UnityEngine.Debug.Lines) return UnityEngine.Debug.Lines.Count(l => l.Contains(text));
    }

    static int FreeUdpPort()
    {
        // Binding to port 0 lets the system pick a free port. Disposing the client releases the
        // port, leaving nothing bound to it.
        using var probe = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
        return ((IPEndPoint)probe.Client.LocalEndPoint).Port;
    }

    #endregion
}
