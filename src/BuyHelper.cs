/*
 * Grants a shop reward by adding its money to Balance first, then handing its items to the player.
 */
using UnityEngine;

public static class BuyHelper
{
    public static void Buy(ShopTemplate template)
    {
        Balance.Add(template.money);
        MyPlayer.instance.AddItem(template.items, false);
    }

    public static void Buy(ShopTemplateActionsItems[] items, ShopTemplateActionsMoney[] moneys)
    {
        Balance.Add(moneys);
        MyPlayer.instance.AddItem(items, false);
    }
}
