/*
 * Detail view for a craft product. Show takes a recipe or an item and fills in the name, the stats
 * plus durability for equipment or the description for anything else, and the icon. UpdateCount
 * then shows how many of the product the player holds. ShowInfo and HideInfo pass the shown item
 * to a separate craftInfo panel.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Interface.Game.Craft
{
    public class PanelCraftRecipeInfo : MonoBehaviour
    {
        public PanelCraftInfo craftInfo;
        public Text textName;
        public Text textInfo;
        public Image imgIcon, imgCount;
        public Text textCount;

        /// <summary>
        /// Only the recipe overload of Show sets this, and UpdateCount counts by it.
        /// </summary>
        int item_id;

		ItemTemplate selectItem;

        public void Show(RecipeTemplate recipe)
        {
            item_id = recipe.product_item_id;
            ItemTemplate item = ParseObjects.instance.items.GetTemplate(item_id);
            Show(item);
        }

        public void Show(ItemTemplate item)
        {
            // A null template, such as from an unknown product id, leaves the panel as it was.
            if (item == null)
                return;

			selectItem = item;

            textName.text = item.GetNameLocalization();
            if (item.properties.is_for_equip)
            {
                textInfo.text = item.GetStatsLocalization() + item.GetDurabilityLocalization();
            }
            else
            {
                textInfo.text = item.GetDescriptionLocalization();
            }

            imgIcon.sprite = item.GetIcon();

            UpdateCount();
        }

        public void UpdateCount()
        {
            int count = MyPlayer.instance.items.GetItemCountByTemplateId(item_id);
            // The count badge is hidden entirely when the player owns none.
            if (count > 0)
            {
                imgCount.gameObject.SetActive(true);
                textCount.text = count.ToString();
            }
            else
            {
                imgCount.gameObject.SetActive(false);
            }
        }

        public void ShowInfo()
        {
		    craftInfo.Show(selectItem);
        }

        public void HideInfo()
        {
            craftInfo.Hide();
        }
    }
}
