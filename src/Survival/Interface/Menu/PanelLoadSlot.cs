/*
 * Menu save slot that asks PanelMenu to load the save under its id when clicked. An emptied slot
 * also has its button switched off.
 */
namespace Survival.Interface.Menu
{
    public class PanelLoadSlot : PanelMenuSlot
    {
        public PanelMenu panelMenu;

        #region OVERRIDE

        public override void HideSlot()
        {
            base.HideSlot();
            SetBtn(false);
        }

        public override void ClickSlot()
        {
            panelMenu.Load(id);
        }

        #endregion
    }
}
