/*
 * Lazily loads game data collections from text assets under the data folder, each one the first
 * time its property is read, and keeps it on the shared instance. Every property pairs a flag with
 * a field, and the flag is set before loading, so a load that returns null is not retried until
 * ResetInit clears the flag. The player's own offer state comes from persistent storage instead;
 * its arrays are replaced with empty ones when missing, and it is saved whenever the object is
 * replaced.
 */
using Survival.Interface.Game.Offer;
using UnityEngine;

public class ParseObjects
{
    static ParseObjects _instance;

    #region Init
    public ParseObjects()
    {

    }
    #endregion

    #region Property
    public static ParseObjects instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new ParseObjects();
            }
            return _instance;
        }
    }
    #endregion

    #region data

    /// <summary>
    /// Prefix for every text asset path below, as in data/items.
    /// </summary>
    const string dataPath = "data/";

    #region items

    bool itemsIsinit;
    ItemCollection _items;
    public ItemCollection items
    {
        get
        {
            if (!itemsIsinit)
            {
                // The flag is set before loading, so even a null result is kept and returned on
                // later reads without loading again.
                itemsIsinit = true;
                _items = ItemCollection.LoadFromTextAsset(dataPath + "items");
            }
            return _items;
        }
    }
    #endregion

    #region recipes

    bool recipesIsinit;
    RecipeCollection _recipes;
    public RecipeCollection recipes
    {
        get
        {
            if (!recipesIsinit)
            {
                recipesIsinit = true;
                // Recipes follow the same pattern, from data/recipes.
                _recipes = RecipeCollection.LoadFromTextAsset(dataPath + "recipes");
            }
            return _recipes;
        }
    }
    #endregion

    #region npcs

    bool npcsIsinit;
    NPCCollection _npcs;
    public NPCCollection npcs
    {
        get
        {
            if (!npcsIsinit)
            {
                npcsIsinit = true;
                _npcs = NPCCollection.LoadFromTextAsset(dataPath + "npcs");
            }
            return _npcs;
        }
    }
    #endregion

    #region resources

    bool resourcesIsinit;
    ResourcesCollection _resources;
    public ResourcesCollection resources
    {
        get
        {
            if (!resourcesIsinit)
            {
                resourcesIsinit = true;
                // Loads from data/resources, a path inside the data folder, not the Resources
                // root.
                _resources = ResourcesCollection.LoadFromTextAsset(dataPath + "resources");
            }
            return _resources;
        }
    }
    #endregion

    #region shop

    bool shopIsinit;
    ShopCollection _shop;
    public ShopCollection shop
    {
        get
        {
            if (!shopIsinit)
            {
                shopIsinit = true;
                // Shop entries load once from data/shop and stay in memory until ResetInit.
                _shop = ShopCollection.LoadFromTextAsset(dataPath + "shop");
            }
            return _shop;
        }
    }
    #endregion


    #region chest

    bool chestIsinit;
    ChestCollection _chest;
    public ChestCollection chest
    {
        get
        {
            if (!chestIsinit)
            {
                chestIsinit = true;
                // Loaded once from data/chest; ResetInit does not clear this flag.
                _chest = ChestCollection.LoadFromTextAsset(dataPath + "chest");
            }
            return _chest;
        }
    }
    #endregion

    #region quest

    bool questIsinit;
    QuestCollection _quest;
    public QuestCollection quest
    {
        get
        {
            if (!questIsinit)
            {
                questIsinit = true;
                // The path is data/quests, plural, unlike the property name.
                _quest = QuestCollection.LoadFromTextAsset(dataPath + "quests");
            }
            return _quest;
        }
    }
    #endregion

    #region Offer

    bool _offersIsInit;
    private OffersCollections _offers;
    public OffersCollections Offers
    {
        get
        {
            // Unlike the other collections, a null result is retried on the next read, because the
            // field is checked as well as the flag.
            if (!this._offersIsInit || this._offers == null)
            {
                this._offersIsInit = true;
                string xmlPath = dataPath + "offer";

                this._offers = OffersCollections.LoadFromTextAsset(xmlPath);
            }
            return this._offers;
        }
    }



    bool _currentUserOffersInit;
    private CurrentUserOffers _currentUserOffers;
    public CurrentUserOffers CurrentUserOffers
    {
        get
        {
            if (!this._currentUserOffersInit)
            {
                this._currentUserOffersInit = true;
                // Loaded from a data folder under the persistent data path, which is kept per
                // device, not from the bundled text assets.
                this._currentUserOffers = Survival.Interface.Game.Offer.CurrentUserOffers.LoadFromPersistentData(Application.persistentDataPath + "/data");
                
                // Missing arrays are replaced with empty ones so callers can loop over them
                // without checking for null.
                if (this._currentUserOffers.BuyedOffers == null)
                    this._currentUserOffers.BuyedOffers = new Survival.Interface.Game.Offer.Offer[0];
                if (this._currentUserOffers.LookedOffers == null)
                    this._currentUserOffers.LookedOffers = new Survival.Interface.Game.Offer.Offer[0];
                if (this._currentUserOffers.ActiveAutoOffers == null)
                    this._currentUserOffers.ActiveAutoOffers = new Survival.Interface.Game.Offer.Offer[0];
                if (this._currentUserOffers.AutoOfferLists == null)
                    this._currentUserOffers.AutoOfferLists = new Survival.Interface.Game.Offer.IndividualOffersCollection[0];
                if (this._currentUserOffers.CurrentOffers == null)
                    this._currentUserOffers.CurrentOffers = new Survival.Interface.Game.Offer.Offer[0];
            }
            return this._currentUserOffers;
        }
        set
        {
            // Replacing the object saves it at once; this class has no save for changes made to
            // the returned object in place.
            this._currentUserOffers = value;
            Survival.Interface.Game.Offer.CurrentUserOffers.SaveCurrentUserOffers(this._currentUserOffers);
        }
    }
    #endregion

    #endregion

    #region static methods

    public static void Reset()
    {
        // Static shortcut that clears the load flags on the shared instance.
        instance.ResetInit();
    }

    /// <summary>
    /// Set flag Of Init to false
    /// </summary>
    public void ResetInit()
    {
        // Only items, recipes, npcs, resources, shop and quest reload on their next read; chest,
        // Offers and CurrentUserOffers keep the objects already loaded.
        itemsIsinit = false;
        recipesIsinit = false;
        npcsIsinit = false;
        resourcesIsinit = false;
        shopIsinit = false;
        questIsinit = false;
    }
    #endregion
}
