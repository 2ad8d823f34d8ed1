/*
 * Extension methods that try to downcast an Offer or ShopTemplateAction to a requested subtype,
 * returning true with the cast value, or false with null in the out parameter.
 */
using Survival.Interface.Game.Offer;
using UnityEngine;

public static class CastHelper
{
    public static bool Cast<T>(this Offer curOffer, out T offer) where T : Offer
    {
        offer = curOffer as T;
        if (offer != null)
        {
            return true;
        }
        return false;
    }

    public static bool Cast<T>(this ShopTemplateAction shopAction, out T currAction) where T : ShopTemplateAction
    {
        currAction = shopAction as T;
        if (currAction != null)
        {
            return true;
        }
        return false;
    }
}
