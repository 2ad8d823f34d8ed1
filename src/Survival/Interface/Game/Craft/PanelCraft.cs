using UnityEngine;
using UnityEngine.UI;

namespace Survival.Interface.Game.Craft
{
    /// <summary>
    /// The craft tab. Category toggles and the page buttons choose what PanelCraftRecipe shows; a
    /// slot's click selects its recipe, which PanelCraftRecipeInfo shows with the ingredients
    /// needed; the craft button makes the product once the bag holds every ingredient.
    /// </summary>
    public class PanelCraft : MonoBehaviour
    {
        /// <summary>
        /// One product per press; CheckCraft and CraftItem scale every ingredient by it.
        /// </summary>
        const int CRAFT_COUNT = 1;

        public PanelCraftRecipe panelCraftRecipe;
        public PanelCraftRecipeInfo panelCraftRecipeInfo;

        /// <summary>
        /// Parallel arrays: the toggle of each category and the recipe type it shows.
        /// </summary>
        public Toggle[] toggleType;
        public string[] recipeTypes;

        public Button btnPrev, btnNext, btnCraft;
        public Text textIngredients;

        string selectType;
        byte page;
        RecipeTemplate selectRecipe;

        /// <summary>
        /// The first opening shows the chosen category; later ones keep the page, whose own
        /// OnEnable selects its first slot again and refreshes the counts.
        /// </summary>
        void OnEnable()
        {
            MenuSound.CraftOpen();

            if (selectType == null)
            {
                SetSelectType();
            }
        }

        /// <summary>
        /// Handler of the category toggles: shows the first page of the category whose toggle is
        /// on. A toggle turning off while the same category stays chosen changes nothing.
        /// </summary>
        public void SetSelectType()
        {
            for (int i = 0; i < toggleType.Length; i++)
            {
                if (toggleType[i].isOn && recipeTypes[i] != selectType)
                {
                    selectType = recipeTypes[i];
                    page = 0;
                    ShowPage();
                    return;
                }
            }
        }

        public void BtnPrevClick()
        {
            if (!panelCraftRecipe.isFirst)
            {
                page--;
                ShowPage();
            }
        }

        public void BtnNextClick()
        {
            if (!panelCraftRecipe.isLast)
            {
                page++;
                ShowPage();
            }
        }

        void ShowPage()
        {
            panelCraftRecipe.ShowItems(selectType, page);

            btnPrev.interactable = !panelCraftRecipe.isFirst;
            btnNext.interactable = !panelCraftRecipe.isLast;
        }

        /// <summary>
        /// Called by a slot whose toggle turned on.
        /// </summary>
        public void SelectItem(RecipeTemplate recipe)
        {
            selectRecipe = recipe;
            panelCraftRecipeInfo.Show(recipe);
            UpdateCraft();
        }

        /// <summary>
        /// Handler of the craft button: the ingredients leave the bag and the product comes in,
        /// then the counts on the page, the info box and the ingredient list are shown anew.
        /// </summary>
        public void BtnCraftClick()
        {
            if (selectRecipe == null || !MyPlayer.instance.items.CheckCraft(selectRecipe, CRAFT_COUNT))
            {
                return;
            }

            MyPlayer.instance.CraftItem(selectRecipe, CRAFT_COUNT);
            PlayerSound.CraftItem();

            panelCraftRecipe.UpdatePage();
            panelCraftRecipeInfo.UpdateCount();
            UpdateCraft();
        }

        /// <summary>
        /// Lists each ingredient as "name owned/needed" and lets the craft button work only when
        /// every one is covered.
        /// </summary>
        void UpdateCraft()
        {
            string text = string.Empty;

            foreach (Ingredients ingredient in selectRecipe.ingredient)
            {
                ItemTemplate item = ParseObjects.instance.items.GetTemplate(ingredient.item_id);
                int count = MyPlayer.instance.items.GetItemCountByTemplateId(ingredient.item_id);

                text += (item != null ? item.GetNameLocalization() : string.Empty)
                    + " " + count + "/" + ingredient.item_count * CRAFT_COUNT + "\n";
            }

            textIngredients.text = text;
            btnCraft.interactable = MyPlayer.instance.items.CheckCraft(selectRecipe, CRAFT_COUNT);
        }
    }
}
