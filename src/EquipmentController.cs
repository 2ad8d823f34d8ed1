/*
 * Shows the player's equipment. Weapon and helmet models are attached under fixed holder objects,
 * and materials are swapped on armor renderers. Each Set method first clears every holder or
 * renderer of its slot. For a known item name it then parents a PullObjects instance under a
 * holder (weapons, torch, quiver, helmets), switches on a fixed object (bow), or loads a material
 * onto the matching SkinnedMeshRenderer arrays (coat, pants, shoes). An empty name only clears the
 * slot. Most weapon slots have an F and a T holder, and each holder gets its own pooled instance.
 */
using UnityEngine;

 public class EquipmentController : MonoBehaviour 
{
    /// <summary>
    /// Holders for right-hand weapons, in F and T pairs. SetRightHand empties every one of them
    /// before attaching anything.
    /// </summary>
    [Header("Weapons Bone F:")]
    public GameObject BoneAxeF;
    public GameObject BoneCircF;
    public GameObject BoneHammerF;
    public GameObject BoneSpearF;
    [Header("Weapons Bone T:")]
    public GameObject BoneAxeT;
    public GameObject BoneCircT;
    public GameObject BoneHammerT;
    public GameObject BoneSpearT;

    [Header("Weapons Stone F:")]
    public GameObject StoneAxeF;
    public GameObject StoneCircF;
    public GameObject StoneHammerF;
    public GameObject StoneSpearF;
    [Header("Weapons Stone T:")]
    public GameObject StoneAxeT;
    public GameObject StoneCircT;
    public GameObject StoneHammerT;
    public GameObject StoneSpearT;

    [Header("Weapons Iron F:")]
    public GameObject IronAxeF;
    public GameObject IronCircF;
    public GameObject IronHammerF;
    public GameObject IronSpearF;
    [Header("Weapons Iron T:")]
    public GameObject IronAxeT;
    public GameObject IronCircT;
    public GameObject IronHammerT;
    public GameObject IronSpearT;

    [Header("Weapons Swords F:")]
    public GameObject WoodSwordF;
    public GameObject StoneSwordF;
    public GameObject СhitinSwordF;
    public GameObject BoneSwordF;
    public GameObject IronSwordF;
    [Header("Weapons Swords T:")]
    public GameObject WoodSwordT;
    public GameObject StoneSwordT;
    public GameObject СhitinSwordT;
    public GameObject BoneSwordT;
    public GameObject IronSwordT;

    [Header("Weapons Torch:")]
    public GameObject TorchF;
    public GameObject TorchT;

    /// <summary>
    /// The bow objects are switched on and off directly instead of being filled from the pool.
    /// </summary>
    [Header("Weapons Bow:")]
    public GameObject WoodBowF;
    public GameObject WoodBowT;
    /// <summary>
    /// The quiver has only a T holder, so SetQuiver attaches a single instance.
    /// </summary>
    public GameObject QuiverT;

    [Header("Armors Helmet T:")]
    public GameObject BoneHelmetT;
    public GameObject IronHelmetT;
    public GameObject LeatherHelmetT;
    public GameObject ClothHelmetT;
    public GameObject СhitinHelmetT;

    [Header("Armors Event Helmet T:")]
    public GameObject SantaHatT;

	/// <summary>
	/// Armor shows by giving these renderers a material, and ClearMaterial removes every material
	/// from them.
	/// </summary>
	[Header("Armors Coat T:")]
    public SkinnedMeshRenderer[] BoneCoat;
    public SkinnedMeshRenderer[] IronCoat;
    public SkinnedMeshRenderer[] LeatherCoat;
    public SkinnedMeshRenderer[] ClothCoat;
    public SkinnedMeshRenderer[] СhitinCoat;

	/// <summary>
	/// DefaultPants is what SetLegs falls back to for an empty or unknown name.
	/// </summary>
	[Header("Armors Pants T:")]
    public SkinnedMeshRenderer[] DefaultPants;
    public SkinnedMeshRenderer[] BonePants;
    public SkinnedMeshRenderer[] IronPants;
    public SkinnedMeshRenderer[] LeatherPants;
    public SkinnedMeshRenderer[] ClothPants;
    public SkinnedMeshRenderer[] СhitinPants;

	[Header("Armors Shoes T:")]
    public SkinnedMeshRenderer[] BoneShoes;
    public SkinnedMeshRenderer[] IronShoes;
    public SkinnedMeshRenderer[] LeatherShoes;
    public SkinnedMeshRenderer[] ClothShoes;
    public SkinnedMeshRenderer[] СhitinShoes;

    public void SetLeftHand(string itemName = "")
    {
        // Both torch holders are emptied and the bow hidden before anything new is placed, so the
        // left hand never keeps an earlier item.
        DeleteChild(TorchF);
        DeleteChild(TorchT);
        WoodBowF.SetActive(false);
        WoodBowT.SetActive(false);
        // Torch is the only name handled here; any other name leaves parentF and parentT null, and
        // SetChild then does nothing.
        if (itemName.CompareTo(string.Empty) == 0) return;

        GameObject parentF = null;
        GameObject parentT = null;
        switch (itemName)
        {
            case "Torch":
                parentF = TorchF;
                parentT = TorchT;
                break;
        }
        // Two pooled objects are fetched, one for each holder, because a GameObject can have only
        // one parent.
        SetChild(parentF, PullObjects.Get(itemName));
        SetChild(parentT, PullObjects.Get(itemName));
    }

    public void SetRightHand(string itemName = "")
    {
        // Every right-hand holder is emptied, whatever the new item is, so changing weapon type
        // leaves no old model behind.
        DeleteChild(BoneAxeF);
        DeleteChild(BoneAxeT);
        DeleteChild(BoneCircF);
        DeleteChild(BoneCircT);
        DeleteChild(BoneHammerF);
        DeleteChild(BoneHammerT);
        DeleteChild(BoneSpearF);
        DeleteChild(BoneSpearT);

        DeleteChild(IronAxeF);
        DeleteChild(IronAxeT);
        DeleteChild(IronCircF);
        DeleteChild(IronCircT);
        DeleteChild(IronHammerF);
        DeleteChild(IronHammerT);
        DeleteChild(IronSpearF);
        DeleteChild(IronSpearT);

        DeleteChild(StoneAxeF);
        DeleteChild(StoneAxeT);
        DeleteChild(StoneCircF);
        DeleteChild(StoneCircT);
        DeleteChild(StoneHammerF);
        DeleteChild(StoneHammerT);
        DeleteChild(StoneSpearF);
        DeleteChild(StoneSpearT);

        DeleteChild(WoodSwordF);
        DeleteChild(WoodSwordT);
        DeleteChild(StoneSwordF);
        DeleteChild(StoneSwordT);
        DeleteChild(СhitinSwordF);
        DeleteChild(СhitinSwordT);
        DeleteChild(BoneSwordF);
        DeleteChild(BoneSwordT);
        DeleteChild(IronSwordF);
        DeleteChild(IronSwordT);

        // The bow is hidden as well, so equipping a right-hand item removes a bow that was shown.
        WoodBowF.SetActive(false);
        WoodBowT.SetActive(false);
        if (itemName.CompareTo(string.Empty) == 0) return;

        GameObject parentF = null;
        GameObject parentT = null;
        // Item names map onto holder names: Pike uses the Spear holders and Kirk the Circ holders,
        // so "IronKirk" goes to IronCircF and IronCircT. An unlisted name leaves both parents
        // null, and SetChild then does nothing.
        switch (itemName)
        {
            case "StonePike":
                parentF = StoneSpearF;
                parentT = StoneSpearT;
                break;
            case "StoneHammer":
                parentF = StoneHammerF;
                parentT = StoneHammerT;
                break;
            case "StoneKirk":
                parentF = StoneCircF;
                parentT = StoneCircT;
                break;
            case "StoneAxe":
                parentF = StoneAxeF;
                parentT = StoneAxeT;
                break;
            case "BonePike":
                parentF = BoneSpearF;
                parentT = BoneSpearT;
                break;
            case "BoneHammer":
                parentF = BoneHammerF;
                parentT = BoneHammerT;
                break;
            case "BoneKirk":
                parentF = BoneCircF;
                parentT = BoneCircT;
                break;
            case "BoneAxe":
                parentF = BoneAxeF;
                parentT = BoneAxeT;
                break;
            case "IronPike":
                parentF = IronSpearF;
                parentT = IronSpearT;
                break;
            case "IronHammer":
                parentF = IronHammerF;
                parentT = IronHammerT;
                break;
            case "IronKirk":
                parentF = IronCircF;
                parentT = IronCircT;
                break;
            case "IronAxe":
                parentF = IronAxeF;
                parentT = IronAxeT;
                break;
            case "WoodSword":
                parentF = WoodSwordF;
                parentT = WoodSwordT;
                break;
            case "StoneSword":
                parentF = StoneSwordF;
                parentT = StoneSwordT;
                break;
            case "СhitinSword":
                parentF = СhitinSwordF;
                parentT = СhitinSwordT;
                break;
            case "BoneSword":
                parentF = BoneSwordF;
                parentT = BoneSwordT;
                break;
            case "IronSword":
                parentF = IronSwordF;
                parentT = IronSwordT;
                break;
        }
        SetChild(parentF, PullObjects.Get(itemName));
        SetChild(parentT, PullObjects.Get(itemName));
    }

    public void SetBothHand(string itemName = "")
    {
        // Emptying both hands first means the bow replaces any weapon or torch that was held.
        SetRightHand(string.Empty);
        SetLeftHand(string.Empty);
        WoodBowF.SetActive(false);
        WoodBowT.SetActive(false);
        if (itemName.CompareTo(string.Empty) == 0) return;

        switch (itemName)
        {
            // WoodBow is the only name handled here; any other name leaves both hands empty.
            case "WoodBow":
                WoodBowF.SetActive(true);
                WoodBowT.SetActive(true);
                break;
        }
    }
    
    public void SetQuiver(string itemName = "")
    {
        DeleteChild(QuiverT);
        if (itemName.CompareTo(string.Empty) == 0) return;

        GameObject parentT = null;
        switch (itemName)
        {
            // All three arrow kinds show the same "Quiver" pooled model. The arrow name only
            // decides whether the quiver appears.
            case "StoneArrow":
            case "BoneArrow":
            case "IronArrow":
                parentT = QuiverT;
                break;
        }
        SetChild(parentT, PullObjects.Get("Quiver"));
    }

    public void SetHead(string itemName = "")
    {
        DeleteChild(BoneHelmetT);
        DeleteChild(IronHelmetT);
        DeleteChild(LeatherHelmetT);
        DeleteChild(ClothHelmetT);
        DeleteChild(СhitinHelmetT);
        // SantaHatT is cleared with the helmets, so placing a Head item also removes a Head2 hat.
        DeleteChild(SantaHatT);

        if (itemName.CompareTo(string.Empty) == 0) return;
        
        GameObject parentT = null;
        switch (itemName)
        {
            case "LeatherHelmet":
                parentT = LeatherHelmetT;
                break;
            case "IronHelmet":
                parentT = IronHelmetT;
                break;
            case "BoneHelmet":
                parentT = BoneHelmetT;
                break;
            case "ClothHelmet":
                parentT = ClothHelmetT;
                break;
            case "СhitinHelmet":
                parentT = СhitinHelmetT;
                break;
        }
        
        SetChild(parentT, PullObjects.Get(itemName));
    }

    public void SetHead2(string itemName = "")
    {
        // SetHead with an empty name clears every helmet holder and the hat holder, so the hat is
        // never shown together with a helmet.
        SetHead(string.Empty);
        if (itemName.CompareTo(string.Empty) == 0) return;

        GameObject parentT = null;
        switch (itemName)
        {
            case "SantaHat":
                parentT = SantaHatT;
                break;
        }

        SetChild(parentT, PullObjects.Get(itemName));
    }

    public void SetTorso(string itemName = "")
    {
        // Every coat renderer loses its materials first, so at most one coat set is drawn
        // afterwards.
        ClearMaterial(BoneCoat);
        ClearMaterial(IronCoat);
        ClearMaterial(LeatherCoat);
        ClearMaterial(ClothCoat);
        ClearMaterial(СhitinCoat);

        if (itemName.CompareTo(string.Empty) == 0) return;

        string material = string.Empty;
        SkinnedMeshRenderer[] skins = null;
        switch (itemName)
        {
            case "LeatherCoat":
                material = "leather_arm_diffuse";
                skins = LeatherCoat;
                break;
            case "IronCoat":
                material = "metal_arm_diffuse";
                skins = IronCoat;
                break;
            case "BoneCoat":
                material = "bone_arm_diffuse";
                skins = BoneCoat;
                break;
            case "ClothCoat":
                material = "cloth_arm_diffuse";
                skins = ClothCoat;
                break;
            case "СhitinCoat":
                material = "hitin_arm_diffuse";
                skins = СhitinCoat;
                break;
            // An unknown name returns here and leaves no coat drawn.
            default:
                return;
        }

        // The path is built from the name in the switch; an unlisted item has returned there with
        // every coat cleared.
        Material mat = MyLoad.material("prefab/Weapon/Materials/" + material, true);
        SetMaterial(skins, mat);
    }

    public void SetLegs(string itemName = "")
    {
        // There is no empty-name check here. An empty or unknown name falls to the default case,
        // so the legs always get a material: DefaultPants when nothing is worn.
        ClearMaterial(DefaultPants);
        ClearMaterial(BonePants);
        ClearMaterial(IronPants);
        ClearMaterial(LeatherPants);
        ClearMaterial(ClothPants);
        ClearMaterial(СhitinPants);

        string material = string.Empty;
        SkinnedMeshRenderer[] skins = null;
        switch (itemName)
        {
            case "LeatherPants":
                material = "leather_arm_diffuse";
                skins = LeatherPants;
                break;
            case "IronPants":
                material = "metal_arm_diffuse";
                skins = IronPants;
                break;
            case "BonePants":
                material = "bone_arm_diffuse";
                skins = BonePants;
                break;
            case "ClothPants":
                material = "cloth_arm_diffuse";
                skins = ClothPants;
                break;
            case "СhitinPants":
                material = "hitin_arm_diffuse";
                skins = СhitinPants;
                break;
            default:
                material = "default_arm_diffuse_defult";
                skins = DefaultPants;
                break;
        }

        // The material chosen above is added to a fixed folder path, so IronPants loads
        // "prefab/Weapon/Materials/metal_arm_diffuse".
        Material mat = MyLoad.material("prefab/Weapon/Materials/" + material, true);
        SetMaterial(skins, mat);
    }

    public void SetFoots(string itemName = "")
    {
        ClearMaterial(BoneShoes);
        ClearMaterial(IronShoes);
        ClearMaterial(LeatherShoes);
        ClearMaterial(ClothShoes);
        ClearMaterial(СhitinShoes);

        // Unlike SetLegs, an empty name leaves the feet with no shoe material at all.
        if (itemName.CompareTo(string.Empty) == 0) return;

        string material = string.Empty;
        SkinnedMeshRenderer[] skins = null;
        switch (itemName)
        {
            case "LeatherShoes":
                material = "leather_arm_diffuse";
                skins = LeatherShoes;
                break;
            case "IronShoes":
                material = "metal_arm_diffuse";
                skins = IronShoes;
                break;
            case "BoneShoes":
                material = "bone_arm_diffuse";
                skins = BoneShoes;
                break;
            case "ClothShoes":
                material = "cloth_arm_diffuse";
                skins = ClothShoes;
                break;
            case "СhitinShoes":
                material = "hitin_arm_diffuse";
                skins = СhitinShoes;
                break;
            default:
                // An unknown name returns with every shoe renderer cleared.
                return;
        }

        Material mat = MyLoad.material("prefab/Weapon/Materials/" + material, true);
        SetMaterial(skins, mat);
    }
    
    /// <summary>
    /// Returns every child of the holder to the pool. Counting down from the last index keeps the
    /// remaining indices valid even when a returned child leaves this parent. The holder must be
    /// non-null, so every holder field must be assigned.
    /// </summary>
    private void DeleteChild(GameObject parent)
    {
		var childCount = parent.transform.childCount;
        for (int i = childCount; i > 0; i--)
        {
            var child = parent.transform.GetChild(i - 1).gameObject;
            PullObjects.Return(child, true);
        }
    }
    
    private void SetChild(GameObject parent, GameObject newObj)
    {
        // A null parent, which comes from a name the switch didn't match, or a null pooled object
        // makes this do nothing.
        if (parent == null || newObj == null) return;
        newObj.transform.SetParent(parent.transform);
        // Zero local position and rotation and unit scale place the object exactly on the holder's
        // origin, wherever the pool left it.
        newObj.transform.localPosition = Vector3.zero;
        newObj.transform.localScale = Vector3.one;
        newObj.transform.localRotation = Quaternion.Euler(0, 0, 0);
        newObj.SetActive(true);
    }

    /// <summary>
    /// Assigning an empty array leaves each renderer with no materials, which is how an armor piece
    /// is hidden.
    /// </summary>
    private void ClearMaterial(SkinnedMeshRenderer[] skins)
    {
        for (var i = 0; i < skins.Length; i++)
        {
            skins[i].sharedMaterials = new Material[0];
        }
    }

    /// <summary>
    /// sharedMaterial sets each renderer's first material slot, and all of them get the same
    /// Material asset.
    /// </summary>
    private void SetMaterial(SkinnedMeshRenderer[] skins, Material mat)
    {
        for (var i = 0; i < skins.Length; i++)
        {
            skins[i].sharedMaterial = mat;
        }
    }
}
