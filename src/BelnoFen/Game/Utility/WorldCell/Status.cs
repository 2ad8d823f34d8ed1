namespace BelnoFen.Game.Utility.WorldCell
{
	/// <summary>
	/// Load state of a WorldCell.
	/// </summary>
	public enum Status
	{
		Unload,
		Loadind,
		Load
	}
}
