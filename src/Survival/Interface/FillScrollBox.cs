/*
 * Sizes a grid-layout content panel to hold itemCountAll cells and keeps a pool of cloned template
 * cells in childObject. FillItems works out the content size from the grid's column count, cell
 * size and spacing. ActivateChild then shows the first itemCountAll pooled cells and hides the
 * surplus, and AddNewPanelTemplate clones more cells until the pool reaches itemCountAll. Cells
 * are reused rather than destroyed, because itemCountLoad only grows.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Survival.Interface
{
    public class FillScrollBox : MonoBehaviour
    {
        public int itemCountFill = 10;
        public int itemCountAll = 6;
        /// <summary>
        /// Number of cells cloned so far. ActivateChild hides indexes from itemCountAll up to this
        /// value.
        /// </summary>
        public int itemCountLoad;

        public RectTransform panelContentRectTransform;
        public RectTransform panelTemplateRectTransform;

        public List<GameObject> childObject;

        UnityEngine.UI.GridLayoutGroup gridGroup;

        /// <summary>
        /// otherElement adds extra cells to the row count, and so only to the height.
        /// </summary>
        public void FillItems(int otherElement = 0)
        {
            if (gridGroup == null)
            {
                gridGroup = panelContentRectTransform.GetComponent<UnityEngine.UI.GridLayoutGroup>();
            }

            int colCount = gridGroup.constraintCount;
            // Integer division, and the height then uses rowCount + 1 rows. For example, 6 or 7
            // items in 3 columns both give 2, so the panel is sized for 3 rows.
            int rowCount = (itemCountAll + otherElement) / colCount;
            // Width leaves a gap on both sides of every column, which makes colCount + 1 gaps.
            float panelContentRectTransformWidth = gridGroup.cellSize.x * colCount + gridGroup.spacing.x * (colCount + 1);
            float panelContentRectTransformHeight = gridGroup.cellSize.y * (rowCount + 1) + gridGroup.spacing.y * (rowCount + 1);
            panelContentRectTransform.sizeDelta = new Vector2(panelContentRectTransformWidth, panelContentRectTransformHeight);

            ActivateChild();
            // Runs after ActivateChild, so new clones are activated here instead.
            AddNewPanelTemplate();
        }

        void ActivateChild()
        {
            int childCount = childObject.Count - 1;
            for (int i = 0; i < itemCountAll; i++)
            {
                // The bounds and null checks skip entries that are not there.
                if (childCount >= i && childObject[i] != null)
                {
                    childObject[i].SetActive(true);
                }
            }

            for (int i = itemCountAll; i < itemCountLoad; i++)
            {
                if (childCount >= i && childObject[i] != null)
                {
                    childObject[i].SetActive(false);
                }
            }
        }

        void AddNewPanelTemplate()
        {
            if (itemCountLoad < itemCountAll)
            {
                for (int i = itemCountLoad; i < itemCountAll; i++)
                {
                    // Row and column only label the clone's name: index 7 in 3 columns becomes
                    // Item_2_1.
                    int row = i / gridGroup.constraintCount;
                    int col = i % gridGroup.constraintCount;
                    GameObject go = Instantiate(panelTemplateRectTransform.gameObject);
                    RectTransform rectTransform = go.GetComponent<RectTransform>();
                    go.SetActive(true);
                    go.name = "Item_" + row + "_" + col;
                    // Parenting under the content lets the GridLayoutGroup place the cell. Scale
                    // is reset because SetParent keeps the world transform by default.
                    rectTransform.SetParent(panelContentRectTransform);
                    go.transform.localScale = Vector3.one;
                    childObject.Add(go);
                }

                itemCountLoad = itemCountAll;
            }
        }
    }
}
