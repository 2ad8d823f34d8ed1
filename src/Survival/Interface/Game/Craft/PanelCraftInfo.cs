using UnityEngine;
using UnityEngine.UI;

namespace Survival.Interface.Game.Craft
{
    /// <summary>
    /// Pop-up with the full details of a recipe's product: name, icon, description, what using it
    /// gives, stats and durability.
    /// </summary>
    public class PanelCraftInfo : MonoBehaviour
    {
        public Text textName;
        public Text textInfo;
        public Image imgIcon;

        public void Show(ItemTemplate item)
        {
            if (item == null)
                return;

            textName.text = item.GetNameLocalization();

            // Same order as the inventory's info: description, a line break, then actions, stats
            // and durability.
            string info = item.GetDescriptionLocalization() + "\n";
            info += item.GetActionsLocalization();
            info += item.GetStatsLocalization();
            info += item.GetDurabilityLocalization();
            textInfo.text = info;

            imgIcon.sprite = item.GetIcon();

            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
