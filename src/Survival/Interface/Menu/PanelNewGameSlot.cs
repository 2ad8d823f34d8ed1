/*
 * Save slot for starting a new game: empty slots stay clickable, and a click passes the slot id to
 * PanelNewGame.NewGame.
 */
using UnityEngine;

namespace Survival.Interface.Menu
{
	public class PanelNewGameSlot : PanelMenuSlot 
	{
		public PanelNewGame panelNewGame;

		public override void HideSlot()
		{
			base.HideSlot();
			SetBtn(true);
		}

		public override void ClickSlot()
		{
			if (panelNewGame != null)
			{
				panelNewGame.NewGame(id);
			}
		}
	}
}
