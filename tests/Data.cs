using System.Linq;
using Host;
using Survival.Interface.Game.Offer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The game's data as the jobs look it up, each collection read from its file through ParseObjects.
public class DataTests
{
    [Fact]
    public void CraftPagesListRecipesByTypeAndTheCraftFindsThemById()
    {
        Game.Start();
        var recipes = ParseObjects.instance.recipes;
        var axe = recipes.GetRecipeTemplate("tools").Single(r => r.product_item_id == 1001000);
        Assert.Same(axe, recipes.GetRecipeById(axe.recipe_id));
        Assert.Equal(new[] { (3, 1), (14, 3) }, axe.ingredient.Select(i => (i.item_id, i.item_count)));
        Assert.Null(recipes.GetRecipeById(999));
        Assert.Empty(recipes.GetRecipeTemplate("nothing"));
    }

    [Fact]
    public void ShopTabsListTheirEntriesAndAnItemFindsItsEntry()
    {
        Game.Start();
        var shop = ParseObjects.instance.shop;
        foreach (ShopCategory category in System.Enum.GetValues(typeof(ShopCategory)))
        {
            var tab = shop.GetTemplatesType(ShopItemType.ITEM, category);
            Assert.NotEmpty(tab);
            Assert.All(tab, t => Assert.Equal(category, t.Category));
        }

        var packs = shop.GetTemplatesType(ShopItemType.GOLD);
        Assert.NotEmpty(packs);
        Assert.Equal(packs, shop.GetTemplatesFrom(Currency.REAL));
        Assert.All(packs, p => Assert.Equal(Currency.Golds, p.money.Single().currency));
        Assert.Same(packs[0], shop.GetTemplate(packs[0].name));

        var bow = shop.GetTemplateWithItem("WoodBow");
        Assert.Equal(ShopCategory.Weapons, bow.Category);
        Assert.Null(bow.items[0].Weight);
        Assert.Null(shop.GetTemplateWithItem("Gel"));
    }

    [Fact]
    public void ResourcesAreFoundByTagAndEachObjectGetsItsOwnAction()
    {
        Game.Start();
        var resources = ParseObjects.instance.resources;
        Assert.True(resources.GetResource("NormTrees").Action.is_tree);
        Assert.True(resources.GetResource("BigStone").Action.is_stone);
        Assert.Null(resources.GetResource("Animals"));
        Assert.Null(resources.GetResourceAction("Animals"));

        var first = resources.GetResourceAction("NormTrees");
        first.repeat_count -= 5;
        first.action_count++;
        var second = resources.GetResourceAction("NormTrees");
        Assert.NotSame(first, second);
        Assert.Equal(second.repeat_max, second.repeat_count);
        Assert.Equal(0, second.action_count);
    }

    [Fact]
    public void QuestsOfEveryTypeFormOneChain()
    {
        Game.Start();
        var quests = ParseObjects.instance.quest;
        var seen = new System.Collections.Generic.List<QuestsType>();
        var quest = quests.GetTemplate(1);
        while (true)
        {
            Assert.Equal(quest.reward, quests.GetReward(quest.id));
            Assert.Contains(quest, quests.GetTemplate(quest.objective.thing));
            seen.Add(quest.objective.thing);
            var next = quests.GetNextQuest(quest.id);
            if (next == null) break;
            var following = quests.GetTemplate(next.Single().id);
            Assert.Equal(quest.id, following.prevQuests.Single().id);
            quest = following;
        }
        Assert.Equal(System.Enum.GetValues(typeof(QuestsType)).Cast<QuestsType>().OrderBy(t => t), seen.OrderBy(t => t));
    }

    [Fact]
    public void OffersLoadAndThePlayersOfferStateIsSavedAndReadBack()
    {
        Game.Start();
        var offers = ParseObjects.instance.Offers;
        Assert.All(offers.AutoOfferLists.SelectMany(l => l.IndividualAutoOffers), o => Assert.IsType<AutoOffer>(o));
        var dated = offers.CommonDateOffers.OfType<TimedOffer>().ToList();
        Assert.Contains(dated, o => o.TimeParams.StartTime.Year > 1);
        Assert.Contains(dated, o => o.ChainParams != null && offers.GetOffer(o.ChainParams.ChainName) != null);

        var state = ParseObjects.instance.CurrentUserOffers;
        state.BuyedOffers = new Offer[] { dated[0] };
        CurrentUserOffers.SaveCurrentUserOffers(state);
        var read = CurrentUserOffers.LoadFromPersistentData(Application.persistentDataPath + "/data");
        Assert.Equal(dated[0].Name, Assert.IsType<TimedOffer>(read.BuyedOffers.Single()).Name);
    }

    [Fact]
    public void ALanguageSwitchTranslatesTheShownTextsAgain()
    {
        Game.Start();
        var label = new GameObject("Label", typeof(Text));
        label.GetComponent<Text>().text = "#Claim";
        label.AddComponent<LocalizationStaticText>();
        EngineHost.Frame();
        Assert.Equal("Claim", label.GetComponent<Text>().text);

        Localization.instance.SetLanguage("Russian", true);
        Assert.Equal("Забрать", label.GetComponent<Text>().text);
        Assert.Equal("Russian", MyGameManager.language);
        Assert.Equal("#NoSuchText", Localization.GetText("#NoSuchText"));

        Localization.instance.SetLanguage("", false);
        Assert.Equal(Survival.TypesLanguage.English, Localization.instance.Lang);
        Assert.Equal("Claim", label.GetComponent<Text>().text);
    }
}
