/*
 * Drives the craft tab and the house-ad banner through the game's own UI, with clicks sent by path
 * through Commands. The craft test checks that the ingredient list, the craft button's state and
 * the bag change together. The banner test waits on the banner's callbacks with Until, while the
 * shown banner holds time at zero.
 */
using Host;
using PelteTra.Unity.Api;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Typed;

// The craft tab and the house-ad banner, through the game's own classes.
public class PanelsTests
{
    [Fact]
    public void TheCraftTabMakesTheSelectedRecipesProductFromTheBag()
    {
        MyPlayer player = NewGame();
        // Only one stick is added, and the axe recipe needs three stones, so crafting must stay
        // off until item 14 is added.
        player.AddItem(3, 1);

        // The tools page opens on the stone axe, whose stones are short, and the list says so.
        Commands.Execute("click BtnBuild");
        Assert.Equal("Stick 1/1\nStone 0/3\n", Commands.Find("PanelCraft/textIngredients").GetComponent<Text>().text);
        Assert.False(Commands.Find("btnCraft").GetComponent<Button>().interactable);
        // The panel is closed and opened again, so the list and the button are rebuilt with the
        // new stones.
        Commands.Execute("click PanelOption/btnClose");
        player.AddItem(14, 3);
        Commands.Execute("click BtnBuild");
        Commands.Execute("click btnCraft");

        // Crafting takes exactly the recipe's amounts and leaves no sticks or stones. With nothing
        // left, the craft button is off again and the recipe's count shows 1.
        Assert.Equal(1, player.items.GetItemCountByTemplateId(1001000));
        Assert.Equal(0, player.items.GetItemCountByTemplateId(3));
        Assert.Equal(0, player.items.GetItemCountByTemplateId(14));
        Assert.False(Commands.Find("btnCraft").GetComponent<Button>().interactable);
        Assert.Equal("1", Commands.Find("PanelCraftRecipeInfo/imgCount/textCount").GetComponent<Text>().text);

        Commands.Execute("click Toggle_weapons");
        Commands.Execute("click btnInfo");
        Assert.Equal("Wooden sword", Commands.Find("PanelCraftInfo/textName").GetComponent<Text>().text);
        Assert.StartsWith("A weapon for close combat.\nAttack 20", Commands.Find("PanelCraftInfo/textInfo").GetComponent<Text>().text);
        // On the weapons page, the info panel describes the wooden sword, and btnNext is expected
        // to be off.
        Assert.False(Commands.Find("PanelCraft/btnNext").GetComponent<Button>().interactable);
    }

    [Fact]
    public void AHouseAdBannerLoadsShowsAndTakesAClick()
    {
        Game.Start();
        GameObject canvas = GameObject.Find("QuariTo").FindObject("QuariToCanvas");

        bool? shown = null;
        bool clicked = false;
        // OnShow and OnClick chain on what LoadAndShowAds returns. The show does not finish at
        // once, so Until runs frames until shown is set.
        QuariTo.LoadAndShowAds().OnShow(s => shown = s).OnClick(() => clicked = true);

        Until(() => shown != null);
        Assert.True(shown);
        Assert.True(canvas.activeSelf);
        // While the banner is up, time is stopped. The click hides the canvas and sets timeScale
        // back to 1.
        Assert.Equal(0f, Time.timeScale);
        // The banner's canvas goes above the game's, which has the same order to begin with.
        Assert.True(canvas.GetComponent<Canvas>().sortingOrder > GameObject.Find("Canvas").GetComponent<Canvas>().sortingOrder);
        QuariToCanvasBanner banner = canvas.GetComponent<QuariToCanvas>().panelBanner;
        // The banner's sprite is expected to be white at its corner pixel.
        Assert.Equal(Color.white, banner.image.sprite.texture.GetPixel(0, 0));

        banner.Click();
        Until(() => clicked);
        Assert.False(canvas.activeSelf);
        Assert.Equal(1f, Time.timeScale);
    }
}
