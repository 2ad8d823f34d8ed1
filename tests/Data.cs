/*
 * Checks the game's data after Game.Start, read through ParseObjects.instance: resource lookups by
 * tag, the offer lists, the player's offer state saved and read back, and localization rewriting
 * the texts already shown. Each test calls Game.Start before it touches ParseObjects.instance or
 * Localization.instance.
 */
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
    public void ResourcesAreFoundByTagAndEachObjectGetsItsOwnAction()
    {
        Game.Start();
        var resources = ParseObjects.instance.resources;
        Assert.True(resources.GetResource("NormTrees").Action.is_tree);
        Assert.True(resources.GetResource("BigStone").Action.is_stone);
        // Animals is not a resource tag, so both lookups return null rather than throwing.
        Assert.Null(resources.GetResource("Animals"));
        Assert.Null(resources.GetResourceAction("Animals"));

        // Each GetResourceAction call must return a fresh action. The first copy is changed here,
        // and the second must still show full repeats and no actions, which one shared instance
        // would not.
        var first = resources.GetResourceAction("NormTrees");
        first.repeat_count -= 5;
        first.action_count++;
        var second = resources.GetResourceAction("NormTrees");
        Assert.NotSame(first, second);
        Assert.Equal(second.repeat_max, second.repeat_count);
        Assert.Equal(0, second.action_count);
    }

    [Fact]
    public void OffersLoadAndThePlayersOfferStateIsSavedAndReadBack()
    {
        Game.Start();
        var offers = ParseObjects.instance.Offers;
        Assert.All(offers.AutoOfferLists.SelectMany(l => l.IndividualAutoOffers), o => Assert.IsType<AutoOffer>(o));
        // Among the dated offers, one must have a real start (a year above 1) and one must have a
        // chain name that GetOffer resolves to another offer.
        var dated = offers.CommonDateOffers.OfType<TimedOffer>().ToList();
        Assert.Contains(dated, o => o.TimeParams.StartTime.Year > 1);
        Assert.Contains(dated, o => o.ChainParams != null && offers.GetOffer(o.ChainParams.ChainName) != null);

        var state = ParseObjects.instance.CurrentUserOffers;
        // The bought offer is saved and then read back from the data file under
        // persistentDataPath. The read list must hold exactly that offer, still typed as
        // TimedOffer, so the saved form keeps the subtype.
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
        // One frame lets LocalizationStaticText replace the #-key with the English text.
        EngineHost.Frame();
        Assert.Equal("Claim", label.GetComponent<Text>().text);

        // The switch translates the label already on screen again, with no extra frame, and
        // records the language in MyGameManager. An unknown key comes back unchanged.
        Localization.instance.SetLanguage("Russian", true);
        Assert.Equal("Забрать", label.GetComponent<Text>().text);
        Assert.Equal("Russian", MyGameManager.language);
        Assert.Equal("#NoSuchText", Localization.GetText("#NoSuchText"));

        // An empty language name falls back to English, and the label follows.
        Localization.instance.SetLanguage("", false);
        Assert.Equal(Survival.TypesLanguage.English, Localization.instance.Lang);
        Assert.Equal("Claim", label.GetComponent<Text>().text);
    }
}
