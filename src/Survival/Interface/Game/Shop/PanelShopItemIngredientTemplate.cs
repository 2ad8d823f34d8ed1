using UnityEngine;
using UnityEngine.UI;

namespace Survival.Interface.Game.Shop
{
    public class PanelShopItemIngredientTemplate : MonoBehaviour
    {
        public Image imgIcon;
        public Text textName;
        public Text textCount;

        /// <summary>
        /// With an unknown item name, the name and icon keep their previous values and only the
        /// amount is updated.
        /// </summary>
        public void SetIngredient(ShopTemplateActionsItems ingredient)
        {
            gameObject.SetActive(true);
            ItemTemplate tmp = ParseObjects.instance.items.GetTemplate(ingredient.name);
            if (tmp != null)
            {
                textName.text = tmp.GetNameLocalization();
                imgIcon.sprite = tmp.GetIcon();
            }
            textCount.text = ingredient.amount.ToString();
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
