/*
 * Defines the XML shapes of shop offers and of the player's offer state, and reads and writes
 * them. OffersCollections comes from a Resources text asset and holds auto-offer lists plus common
 * dated offers; GetOffer searches both by name. CurrentUserOffers lives in currentOffers.xml under
 * persistent data. LoadFromPersistentData creates the folder and a seed file when they are
 * missing, SaveCurrentUserOffers overwrites the file under Application.persistentDataPath/data,
 * and DeleteCurrentOffers removes it so that the next load seeds it again. The TimedOffer and
 * AutoOffer subclasses carry their own time settings.
 */
using UnityEngine;
using System;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;

namespace Survival.Interface.Game.Offer
{
    /// <summary>
    /// Ad-watch settings of an offer. The three DateTime attributes stay at DateTime.MinValue until
    /// code assigns them, and they are written back with the rest of the user state.
    /// </summary>
    [XmlType("ads_property")]
    public class AdsProperty
    {
        [XmlAttribute("period")]
        public float Period;
        [XmlAttribute("delay")]
        public float Delay;
        [XmlAttribute("count")]
        public float Count;
        [XmlAttribute("current_count")]
        public float CurrentCount;
        [XmlAttribute("set_time")]
        public DateTime SetTime = DateTime.MinValue;
        [XmlAttribute("next_reset")]
        public DateTime ResetTime = DateTime.MinValue;
        [XmlAttribute("delay_stop")]
        public DateTime DelayStop = DateTime.MinValue;
    }
    /// <summary>
    /// Rewards of one offer, with add_item and add_money elements placed directly inside it; when
    /// built in code, both arrays start empty rather than null.
    /// </summary>
    public class RewardCollection
    {
        [XmlElement("add_item")]
        public ShopTemplateActionsItems[] Items = new ShopTemplateActionsItems[0];

        [XmlElement("add_money")]
        public ShopTemplateActionsMoney[] Money = new ShopTemplateActionsMoney[0];
    }
    /// <summary>
    /// Start time shared by both kinds of offer timing; because the class is abstract, it appears
    /// only through AutoOfferTimeParams or TimedOfferTimeParams.
    /// </summary>
    public abstract class OfferTimeParams
    {
        [XmlAttribute("current_start_time")]
        public DateTime CurrentStartTime;
    }

    [XmlType("times")]
    public class AutoOfferTimeParams : OfferTimeParams
    {
        [XmlAttribute("duration")]
        public float Duration;
    }

    [XmlType("timed_times")]
    public sealed class TimedOfferTimeParams : OfferTimeParams
    {
        [XmlAttribute("start_time")]
        public DateTime StartTime = DateTime.MinValue;
        /// <summary>
        /// If the XML has no duration attribute, the initializer's 1e+9 is kept.
        /// </summary>
        [XmlAttribute("duration")]
        public float Duration = 1e+9f;
        [XmlAttribute("after_start")]
        public float AfterStart;
        /// <summary>
        /// This public field has no Xml attribute, so it is serialized as a child element named
        /// noTime.
        /// </summary>
        public bool noTime;
    }

    [XmlType("chains")]
    public class ChainParams
    {
        [XmlAttribute("chain")]
        public string ChainName;
        [XmlAttribute("time_min")]
        public float TimeMin;
        [XmlAttribute("time_max")]
        public float TimeMax;
    }
    [XmlType("current_user_offers")]
    public class CurrentUserOffers
    {
        /// <summary>
        /// Written as an element, not an attribute; it stays DateTime.MinValue when no date was
        /// stored.
        /// </summary>
        [XmlElement("first_launch")]
        public DateTime FirstLaunch = DateTime.MinValue;
        [XmlArray("buyed_offers")]
        public Offer[] BuyedOffers;
        [XmlArray("looked_offers")]
        public Offer[] LookedOffers;
        [XmlArray("active_auto_offers")]
        public Offer[] ActiveAutoOffers;
        [XmlArray("auto_offers")]
        public IndividualOffersCollection[] AutoOfferLists;
        [XmlArray("expired_offers")]
        public Offer[] ExpiredOffers;
        [XmlArray("current_offers")]
        public Offer[] CurrentOffers;

        /// <summary>
        /// Seeds a file in which four of the offer arrays are empty; AutoOfferLists and
        /// CurrentOffers stay null, so they are left out of the XML and load back as null.
        /// </summary>
        static void NewTestCollections(string path)
        {
            var offers = new CurrentUserOffers();

            offers.BuyedOffers = new Offer[0];
            offers.LookedOffers = new Offer[0];
            offers.ActiveAutoOffers = new Offer[0];
            offers.ExpiredOffers = new Offer[0];
            var xmlSerializer = new XmlSerializer(typeof(CurrentUserOffers),
                new XmlRootAttribute("current_user_offers"));

            // The false argument overwrites any existing file at that path.
            TextWriter textWriter =
                new StreamWriter(path + "/currentOffers.xml", false);

            xmlSerializer.Serialize(textWriter, offers);
            textWriter.Close();
        }

        /// <summary>
        /// File names are joined to path with "/", so passing Application.persistentDataPath +
        /// "/data" reads the same file that SaveCurrentUserOffers writes and DeleteCurrentOffers
        /// removes.
        /// </summary>
        public static CurrentUserOffers LoadFromPersistentData(string path)
        {
            var directory = new DirectoryInfo(path);

            if (!directory.Exists)
            {
                directory.Create();
            }

            // The seed file has to exist before XmlReader.Create opens it, which is why it is
            // written first.
            if (!new FileInfo(path + "/currentOffers.xml").Exists)
            {
                NewTestCollections(path);
            }

            var serializer = new XmlSerializer(typeof (CurrentUserOffers),
                new XmlRootAttribute("current_user_offers"));
            using XmlReader reader = XmlReader.Create(path + "/currentOffers.xml");
            var collection = serializer.Deserialize(reader) as CurrentUserOffers;
            reader.Close();

            return collection;
        }

        public static void SaveCurrentUserOffers(CurrentUserOffers offers)
        {
            var xmlSerializer = new XmlSerializer(typeof(CurrentUserOffers), new XmlRootAttribute("current_user_offers"));

            // The single-argument StreamWriter replaces the whole file; the /data folder must
            // already exist, which LoadFromPersistentData ensures when it is given that folder.
            TextWriter textWriter =
                new StreamWriter(Application.persistentDataPath + "/data/currentOffers.xml");

            xmlSerializer.Serialize(textWriter, offers);

            textWriter.Close();
        }


        public static void DeleteCurrentOffers()
        {
            var delFile = new FileInfo(Application.persistentDataPath + "/data/currentOffers.xml");
            if (delFile.Exists)
            {
                delFile.Delete();
            }
        }
    }

    /// <summary>
    /// XmlInclude lets arrays typed as Offer hold TimedOffer and AutoOffer items, which are written
    /// with their xsi:type names timed and auto.
    /// </summary>
    [XmlInclude(typeof(TimedOffer))]
    [XmlInclude(typeof(AutoOffer))]
    public class Offer
    {
        [XmlElement("interface")]
        public InterfaceParams InterfaceParams;
        [XmlAttribute("name")]
        public string Name;
        [XmlAttribute("one_buy")]
        public bool OneBuy;
        [XmlAttribute("one_vision")]
        public bool OneVision;
        [XmlAttribute("weight")]
        public float Weight;
        [XmlAttribute("cost_old")]
        public float OldCost;
        [XmlAttribute("active_now")]
        public bool ActiveNow;
        /// <summary>
        /// The seed data pairs Currency.ADS with an AdsProperty block and Currency.GOLD without
        /// one.
        /// </summary>
        [XmlAttribute("currency")]
        public Currency Currency;
        [XmlAttribute("cost")]
        public float Cost;
        [XmlAttribute("isnoads")]
        public bool IsNoAds;
        [XmlElement("ads_property")]
        public AdsProperty AdsProperty;
        /// <summary>
        /// The valuable and simple reward groups share one RewardCollection shape.
        /// </summary>
        [XmlElement("valuable")]
        public RewardCollection ValuableRewards;
        [XmlElement("simple")]
        public RewardCollection SimpleRewards;

    }

    [XmlType("timed")]
    public sealed class TimedOffer : Offer
    {
        [XmlElement("chains")]
        public ChainParams ChainParams;
        [XmlElement("times")]
        public TimedOfferTimeParams TimeParams;
    }

    [XmlType("auto")]
    public sealed class AutoOffer : Offer
    {
        [XmlElement("times")]
        public AutoOfferTimeParams TimeParams;
    }

    /// <summary>
    /// One named list of auto offers, stored together with its down-time bounds and NextStart;
    /// NextStart defaults to DateTime.MinValue.
    /// </summary>
    [XmlType("auto_offer_list")]
    public class IndividualOffersCollection
    {
        [XmlAttribute("Down_time_max")]
        public float DownTimeMax;
        [XmlAttribute("Down_time_min")]
        public float DownTimeMin;
        [XmlAttribute("Name")]
        public string Name;
        /// <summary>
        /// The offers are repeated Offer elements directly under the list, with no extra wrapping
        /// array element.
        /// </summary>
        [XmlElement("Offer")]
        public Offer[] IndividualAutoOffers;
        [XmlAttribute("next_start")]
        public DateTime NextStart = DateTime.MinValue;

    }

    [XmlType("offer_collections")]
    public class OffersCollections
    {
        /// <summary>
        /// Read from the after_start attribute of the root element; the seed sets it to 700.
        /// </summary>
        [XmlAttribute("after_start")]
        public float AfterStart;

        [XmlArray("auto_offers")]
        public IndividualOffersCollection[] AutoOfferLists;

        [XmlArray("common_date_offer")]
        public Offer[] CommonDateOffers;

        static void NewTestCollections(string path)
        {
            var collections = new OffersCollections();
            collections.AfterStart = 700f;

            collections.AutoOfferLists = new IndividualOffersCollection[2];
            collections.AutoOfferLists[0] = new IndividualOffersCollection();
            // Each of the two lists gets one AutoOffer paid with Currency.ADS; the two offers are
            // equal in content but separate objects, both named Offer1.
            collections.AutoOfferLists[0].IndividualAutoOffers = new Offer[1]
            {
                new AutoOffer()
                {
                    Cost = 10f,
                    Currency = Currency.ADS,
                    AdsProperty = new AdsProperty()
                    {
                        Count = 5,
                        Delay = 105324,
                        Period = 464854,
                    },
                    InterfaceParams = new InterfaceParams()
                    {
                        AwardsUi = AwardInterfaceType.Base, ImagePath = "kirk", OfferText = "#BLABLABLA",
                    },
                    TimeParams = new AutoOfferTimeParams() {Duration = 10000f},
                    ValuableRewards = new RewardCollection()
                    {
                        Items = new ShopTemplateActionsItems[]
                        {
                            new ShopTemplateActionsItems("kirk", 2), 
                            new ShopTemplateActionsItems("hammer", 2)
                        }
                    },
                    OneVision = true,
                    OneBuy = true,
                    OldCost = 700f,
                    Weight = 1f,
                    Name = "Offer1"
                }
            };
            collections.AutoOfferLists[1] = new IndividualOffersCollection();
            collections.AutoOfferLists[1].IndividualAutoOffers = new Offer[1]
            {
                new AutoOffer()
                {
                    Cost = 10f,
                    Currency = Currency.ADS,
                    AdsProperty = new AdsProperty()
                    {
                        Count = 5,
                        Delay = 105324,
                        Period = 464854,
                    },
                    InterfaceParams = new InterfaceParams()
                    {
                        AwardsUi = AwardInterfaceType.Base, ImagePath = "kirk", OfferText = "#BLABLABLA",
                    },
                    TimeParams = new AutoOfferTimeParams() {Duration = 10000f},
                    ValuableRewards = new RewardCollection()
                    {
                        Items = new ShopTemplateActionsItems[]
                        {
                            new ShopTemplateActionsItems("kirk", 2), 
                            new ShopTemplateActionsItems("hammer", 2)
                        }
                    },
                    OneVision = true,
                    OneBuy = true,
                    OldCost = 700f,
                    Weight = 1f,
                    Name = "Offer1"
                }
            };
            // The common list holds one TimedOffer paid in gold; its start time is parsed from
            // text using the current culture.
            collections.CommonDateOffers = new Offer[1]
            {
                new TimedOffer()
                {
                    Cost = 10f,
                    Currency = Currency.GOLD,
                    InterfaceParams = new InterfaceParams()
                    {
                        AwardsUi = AwardInterfaceType.Base, ImagePath = "kirk", OfferText = "BLABLABLA",
                    },
                    ValuableRewards = new RewardCollection()
                    {
                        Items = new ShopTemplateActionsItems[]
                        {
                            new ShopTemplateActionsItems() {amount = 2, name = "kirk", Weight = 3f},
                            new ShopTemplateActionsItems() {amount = 2, name = "hammer", Weight = 3f}
                        }
                    },
                    TimeParams = new TimedOfferTimeParams()
                    {
                        AfterStart = 10000f,
                        Duration = 300000f,
                        StartTime = DateTime.Parse("10.04.2017 16:00"),
                    },
                    OneVision = true,
                    OneBuy = true,
                    OldCost = 700f,
                    Weight = 1f,
                    Name = "Offer2"
                }
            };

            var xmlSerializer = new XmlSerializer(typeof(OffersCollections),
                new XmlRootAttribute("offer_collections"));
            // The folder created is persistentDataPath + "sdata", and the writer prepends
            // persistentDataPath + "s", so a path such as "data/offers.xml" places the file inside
            // that folder.
            var directory = new DirectoryInfo(Application.persistentDataPath + "sdata");
            if (!directory.Exists)
            {
                directory.Create();
            }
            TextWriter textWriter =
                new StreamWriter(Application.persistentDataPath + "s" + path, false);

            xmlSerializer.Serialize(textWriter, collections);
            textWriter.Close();
        }

        /// <summary>
        /// This data comes from Resources, so the path is relative to a Resources folder and has no
        /// extension.
        /// </summary>
        public static OffersCollections LoadFromTextAsset(string path)
        {
            var asset = Resources.Load<TextAsset>(path);
            var serializer = new XmlSerializer(typeof (OffersCollections), new XmlRootAttribute("offer_collections"));
            return serializer.Deserialize(new StringReader(asset.text)) as OffersCollections;
        }

        public Offer GetOffer(string name)
        {
            Offer[] offers = CommonDateOffers;
            // Union compares by reference because Offer does not override Equals, so same-named
            // offers from different lists are all kept; the order is common offers first, then
            // each list in turn.
            foreach (var collection in AutoOfferLists)
            {
                offers = offers.Union(collection.IndividualAutoOffers).ToArray();
            }

            // Returns the first offer with that name, or null; with the seed data, "Offer1"
            // resolves to the offer in the first auto list.
            return Array.Find(offers, item => item.Name == name);
        }
    }
}
