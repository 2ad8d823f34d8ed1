/*
 * Holds display settings for an offer, read from XML, and a comparer that treats two offer
 * collections as equal when their Names match.
 */
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Survival.Interface.Game.Offer
{
	[XmlTypeAttribute("interface")]
	public class InterfaceParams
	{
		[XmlAttribute("ui")]
		public string InterfaceVariant;
		[XmlAttribute("icon")]
		public string ImagePath;
		[XmlAttribute("text")]
		public string OfferText;
		[XmlAttribute("awards_ui")]
		public AwardInterfaceType AwardsUi;
	}

	public class IndividualOffersCollectionComparer : IEqualityComparer<IndividualOffersCollection>
	{
		public bool Equals(IndividualOffersCollection x, IndividualOffersCollection y)
		{
	        // Null on either side counts as unequal, even when both are null.
	        if (x == null || y == null)
	        {
				return false;
			}
			
		    if (x.Name == y.Name)
			{
				return true;
			}
			return false;
		}

		public int GetHashCode(IndividualOffersCollection coll)
		{
		    if (System.Object.ReferenceEquals(coll, null))
			{
				return 0;
			}
			// A null Name hashes to zero, in line with Equals, where two null Names compare equal.
			return coll.Name == null ? 0 : coll.Name.GetHashCode();
		}
	}
}
