/*
 * Fills one row of a pack's contents. SetIngredient shows the row, looks the item up by name for
 * its localized name and icon, and writes the amount. An unknown name keeps the row's previous
 * name and icon, but the amount is still written.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Interface.Game.Shop
{
    public class PanelShopItemIngredientTemplate : MonoBehaviour
    {
        public Image imgIcon;
        public Text textName;
        public Text textCount;

        public void SetIngredient(ShopTemplateActionsItems ingredient)
        {
            gameObject.SetActive(true);
            ItemTemplate itemTemplate = ParseObjects.instance.items.GetTemplate(ingredient.name);
            if (itemTemplate != null)
            {
                textName.text = itemTemplate.GetNameLocalization();
                imgIcon.sprite = itemTemplate.GetIcon();
            }
            textCount.text = ingredient.amount.ToString();
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
