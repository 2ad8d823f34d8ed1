/*
 * Loads meshes, materials and sprites from Resources by path, with one dictionary cache per asset
 * type that is created on first cached use and kept for the life of the process. With useCache
 * false the asset is loaded directly and nothing is stored. Icons are sprites under the icon
 * folder, and currency icons are always loaded without the cache.
 */
using System.Collections.Generic;
using Survival;
using UnityEngine;
using UnityEngine.UI;


public class MyLoad
{
    private static Dictionary<string, Mesh> meshs;
    private static Dictionary<string, Material> materials;
    private static Dictionary<string, Sprite> sprites;


    public MyLoad()
    {
    }

    public static Mesh mesh(string key, bool useCache = true)
    {
        if (!useCache)
        {
            return Resources.Load<Mesh>(key);
        }
        if (meshs == null)
        {
            meshs = new Dictionary<string, Mesh>();
        }
        // A path that does not exist loads as null, and that null is cached too, so later calls
        // for the same key return null without trying Resources again.
        if (!meshs.ContainsKey(key))
        {
            meshs.Add(key, Resources.Load<Mesh>(key));
        }
        return meshs[key];
    }

    public static Material material(string key, bool useCache = true)
    {
        if (!useCache)
        {
            return Resources.Load<Material>(key);
        }
        if (materials == null)
        {
            materials = new Dictionary<string, Material>();
        }
        if (!materials.ContainsKey(key))
        {
            materials.Add(key, Resources.Load<Material>(key));
        }
        return materials[key];
    }

    public static Sprite sprite(string key, bool useCache = true)
    {
        if (!useCache)
        {
            return Resources.Load<Sprite>(key);
        }
        if (sprites == null)
        {
            sprites = new Dictionary<string, Sprite>();
        }
        if (!sprites.ContainsKey(key))
        {
            sprites.Add(key, Resources.Load<Sprite>(key));
        }
        return sprites[key];
    }

    public static Sprite GetIcon(string key, bool useCache = true)
    {
        Sprite sprite=null;
        string name = string.Empty;

        // With this prefix, key "axe" loads "icon/axe".
        name = "icon/";
        sprite = MyLoad.sprite(name + key, useCache);

        return sprite;
    }
    public static Sprite GetIcon(Currency currency)
    {
        switch (currency)
        {
            case Currency.GOLD:
                return MyLoad.sprite("UI/Shop/coin", false);
            case Currency.CRYSTAL_EGG:
                return MyLoad.sprite("UI/Shop/egg", false);
        }
        // Any currency other than GOLD and CRYSTAL_EGG gets no icon.
        return null;
    }
}
