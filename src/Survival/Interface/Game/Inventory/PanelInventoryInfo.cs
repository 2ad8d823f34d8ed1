/*
 * Text panel for the selected bag item. Show writes the name, then the description, actions, stats
 * and durability. Hide blanks both texts, and Clear hides the panel only when asked about the item
 * it is currently showing.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Interface.Game.Inventory
{
    public class PanelInventoryInfo : MonoBehaviour
    {
        public Text textName;
        public Text textInfo;

        PlayerItemsTemplate selectItem;

        public void Show(PlayerItemsTemplate item)
        {
            // Items without template data leave the previous text in place. The item itself must
            // not be null.
            if (item.itemInfo == null)
                return;

            selectItem = item;

            string name = selectItem.itemInfo.GetNameLocalization();

            // The description sits on its own line, and the other parts are appended as returned.
            string stats = selectItem.itemInfo.GetDescriptionLocalization() + "\n";
            stats += selectItem.itemInfo.GetActionsLocalization();
            stats += selectItem.itemInfo.GetStatsLocalization();
            stats += selectItem.GetDurabilityLocalization();

            textName.text = name;
            textInfo.text = stats;
        }

        public bool Clear(PlayerItemsTemplate item)
        {
            if (selectItem != null 
                && selectItem.Equals(item))
            {
                Hide();
                // Returns true only when it cleared the panel, which PanelInventory uses to drop
                // its selection.
                return true;
            }

            return false;
        }

        public void Hide()
        {
            selectItem = null;
            textName.text = string.Empty;
            textInfo.text = string.Empty;
        }
    }
}
