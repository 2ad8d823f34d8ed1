namespace Survival.Interface.Game.Offer
{
	/// <summary>
	/// How an offer's rewards are drawn (the offer XML's awards_ui): the plain grid, the grid over
	/// rays, or one of the three cinema screens of the ads and no-ads offers.
	/// </summary>
	public enum AwardInterfaceType
	{
		Base,
		Retro_Rays,
		ViewAdsBig,
		ViewAdsSmall,
		NoAds
	}
}
