/*
 * The character screen. EquipSlot buttons show what is worn in each body slot, and selecting one
 * lists the inventory items that fit it in the scroll box inherited from FillScrollBox. With no
 * selection, a stats summary is shown instead. Picking an entry equips it, or unequips the slot
 * through the empty entry, and then the equip slots are refreshed. Arm slots also take and show
 * "BothArm" items.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace Survival.Interface.Game.Player {
    public class PanelPlayer : FillScrollBox {
        public GameObject panelList;
        public GameObject panelInfo;
        public Text textInfo;
        public PanelPlayerSlotTemplate emptySlot;
        public PanelPlayerEquipSlotTemplate[] EquipSlot;
        private PanelPlayerEquipSlotTemplate selectSlot;
        /// <summary>
        /// While true, PanelPlayerSlotTemplate.BtnClick ignores toggles, so entries switched on
        /// during filling don't equip anything.
        /// </summary>
        public bool isFilling = false;

        private List<PlayerItemsTemplate> itemsSelect = new List<PlayerItemsTemplate> ();
        /// <summary>
        /// кеш дочерних объектов
        /// </summary>
        private Dictionary<int,PanelPlayerSlotTemplate> childDict = new Dictionary<int,PanelPlayerSlotTemplate> ();

        public void OnEnable () {
            // Each time the screen opens, the selection is cleared, which shows the stats view,
            // and the equip slots are reloaded.
            SelectSlot (null);
            UpdateSlotValue ();
        }

        public void OnDisable () {
        }

        /// <summary>
        /// updateIsOn false keeps the current toggle states, so selection survives refreshing after
        /// an equip change.
        /// </summary>
        private void UpdateSlotValue (bool updateIsOn = true) {
            foreach (var slot in EquipSlot) {
                if (updateIsOn) {
                    slot._thisToogle.isOn = false;
                }

                PlayerItemsTemplate item = MyPlayer.instance.items.GetItemInSlot (slot.slotName);
                if (item == null) {
                    // A two-handed item is stored under "BothArm", so when both arm slots are
                    // empty it appears in RightArm and LeftArm alike.
                    if (slot.slotName.CompareTo ("RightArm") == 0 || slot.slotName.CompareTo ("LeftArm") == 0) {
                        item = MyPlayer.instance.items.GetItemInSlot ("BothArm");
                    }
                }

                slot.SetTemplate (item);
            }
        }

        public void SelectSlot (PanelPlayerEquipSlotTemplate slot) {
            selectSlot = slot;
            if (selectSlot != null) {
                panelList.SetActive (true);
                panelInfo.SetActive (false);
                ShowItems ();
            } else {
                panelList.SetActive (false);
                panelInfo.SetActive (true);
                SetInfo ();
            }
        }

        private void ShowItems () {
            // For an arm slot, the list holds the slot's own items followed by all "BothArm"
            // items.
            itemsSelect = MyPlayer.instance.items.GetItemsForSlot (selectSlot.slotName);
            if (selectSlot.slotName.CompareTo ("RightArm") == 0 || selectSlot.slotName.CompareTo ("LeftArm") == 0) {
                itemsSelect.AddRange (MyPlayer.instance.items.GetItemsForSlot ("BothArm"));
            }
            // Both counts equal the list size, so every listed entry gets a template.
            itemCountAll = itemCountFill = itemsSelect.Count;

            FillItems (0);
            SetValueInItems ();
        }

        private void SetValueInItems () {
            isFilling = true;
            bool noneEquipped = true;
            for (int i = 0; i < itemCountAll; i++) {
                PanelPlayerSlotTemplate slot = GetChildObject (i);

                if (slot) {
                    if (i < itemCountFill) {
                        slot.SetTemplate (itemsSelect [i]);
                    } else {
                        slot.HideIcon ();
                    }
                    // Stops checking after the first equipped item; if none is equipped, the empty
                    // entry's toggle is switched on to show that nothing is worn.
                    if (noneEquipped) {
                        if (itemsSelect [i].isEquipped) {
                            noneEquipped = false;
                        }
                    }
                }
            }
            if (noneEquipped) {
                emptySlot._thisToogle.isOn = noneEquipped;
            }
            isFilling = false;
        }

        private void SetInfo () {
            string str = string.Empty;
            str += Localization.GetText ("#Stat_DEFENSE") + " " + MyPlayer.instance.stats.GetStatValue (StatEnum.DEFENSE);
            str += "\n";
            str += Localization.GetText ("#Stat_ATTACK") + " " + MyPlayer.instance.stats.GetStatValue (StatEnum.ATTACK);
            str += "\n";
            str += Localization.GetText ("#DaysOnTheIsland") + " " + MyPlayer.instance.daysCount;
            str += "\n";
            str += Localization.GetText ("#CollectedAltars") + " " + MyPlayer.instance.skills.GetSkillActive () + " из " + MyPlayer.instance.skills.GetSkillAll ();
            str += "\n";
            str += Localization.GetText ("#Kills") + " " + MyPlayer.instance.Kills;
            str += "\n";
            str += Localization.GetText ("#Dies") + " " + MyPlayer.instance.Deads;
            str += "\n";
            str += Localization.GetText ("#CreateBuildings") + " " + MyPlayer.instance.Builds;
            str += "\n";
            textInfo.text = str;
        }

        public void SelectItem (PlayerItemsTemplate clickItem) {
            if (clickItem != null) {
                // Needs a selected slot, which holds while the item list is showing; a null
                // clickItem comes from the empty entry and unequips the slot instead.
                selectSlot.SetTemplate (clickItem);
                MyPlayer.instance.EquipItem (clickItem, true);
            } else {
                selectSlot.HideIcon ();
                MyPlayer.instance.UnEquipItem (selectSlot.slotName, true);
            }
            // Passing false keeps the toggle states, so the slot stays selected and its list stays
            // open.
            UpdateSlotValue (false);
        }

        private PanelPlayerSlotTemplate GetChildObject (int i) {
            if (!childDict.ContainsKey (i)) {
                // childObject must have an entry at index i.
                PanelPlayerSlotTemplate slot = childObject [i].GetComponent<PanelPlayerSlotTemplate> ();
                childDict.Add (i, slot);
            }
            return childDict [i];
        }
    }
}
