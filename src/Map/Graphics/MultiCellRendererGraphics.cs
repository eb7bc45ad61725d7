/*
 * Builds a grid of child GameObjects under this transform: each direct child is a column, and each
 * column holds one child per cell. Every cell holds a "Sprite" child with a SpriteRenderer and a
 * MultiCellRendererGraphicsSprite. Setting Width or Height grows or shrinks the grid by adding or
 * removing children at the end, and ValidateColumn fills in the cells. CleanTransforms then lays
 * the cells out as an isometric diamond, and GetCell and GetSprites look them up by column i and
 * row j.
 */
using DG.Tweening;
using UnityEngine;

namespace Jalmeria.Map.Graphics
{
    public class MultiCellRendererGraphics : MonoBehaviour
    {
        public int Width
        {
            get
            {
                return this.transform.childCount;
            }
            set
            {
                // Negative widths clamp to 0, which removes every column.
                int numberOfColumns = Mathf.Max(0, value);
                // Removing the last child keeps the indices of the remaining columns stable.
                // DestroyImmediate is needed here: Destroy waits until the end of the frame, so
                // childCount would never drop and this loop would never end.
                while (this.transform.childCount > numberOfColumns)
                    DestroyImmediate(this.transform.GetChild(this.transform.childCount - 1).gameObject);
                while (this.transform.childCount < numberOfColumns)
                {
                    GameObject newColumn = new GameObject("Column " + this.transform.childCount);
                    newColumn.transform.SetParent(this.transform);
                    // The new column gets the current Height, which is read from column 0. In an
                    // empty grid, column 0 is this new column itself, with 0 cells, so growing
                    // from Width 0 gives empty columns until Height is set.
                    this.ValidateColumn(newColumn, this.transform.childCount - 1, this.Height);
                }
            }
        }

        public int Height
        {
            get
            {
                // Height is read only from column 0, so all columns are expected to have the same
                // length, which the Width and Height setters maintain.
                if (this.Width == 0)
                    return 0;
                return this.transform.GetChild(0).childCount;
            }
            set
            {
                int height = Mathf.Max(0, value);
                for (int i = 0; i < this.Width; ++i)
                {
                    this.ValidateColumn(this.transform.GetChild(i).gameObject, i, height);
                }
            }
        }

        private void ValidateColumn(GameObject column, int columnIndex, int height)
        {
            // This trims or extends one column to exactly height cells, working at the end for the
            // same reasons as the Width setter.
            while (column.transform.childCount > height)
                DestroyImmediate(column.transform.GetChild(column.transform.childCount - 1).gameObject);
            while (column.transform.childCount < height)
            {
                GameObject newCell = new GameObject("Cell " + columnIndex + ", " + column.transform.childCount);
                newCell.transform.SetParent(column.transform);
                GameObject newSprite = new GameObject("Sprite");
                newSprite.AddComponent<SpriteRenderer>();
                newSprite.AddComponent<MultiCellRendererGraphicsSprite>();
                newSprite.transform.SetParent(newCell.transform);
            }
        }

        /// <summary>
        /// There is no bounds check; an i or j outside the grid makes GetChild throw.
        /// </summary>
        public GameObject GetCell(int i, int j)
        {
            return this.transform.GetChild(i).GetChild(j).gameObject;
        }

        public void CleanTransforms()
        {
            for (int i = 0; i < this.Width; ++i)
            {
                // Resetting each column to zero keeps the cell offsets relative to the grid root.
                this.transform.GetChild(i).localPosition = Vector3.zero;
                for (int j = 0; j < this.Height; ++j)
                {
                    this.GetCell(i, j).transform.localPosition = this.GetLocalPosition(i, j);
                }
            }
        }

        private Vector2 GetLocalPosition(int i, int j)
        {
            // Turns grid indices into an isometric offset. For i=2, j=1: x = (2−1)·88/2 = 44 and y
            // = −(2+1)·44/2 = −66, so a larger i moves right and down, and a larger j moves left
            // and down.
            return new Vector2((i - j) * MapCell.CELL_WIDTH / 2, -(i + j) * MapCell.CELL_HEIGHT / 2);
        }

        public MultiCellRendererGraphicsSprite[] GetSprites(int i, int j)
        {
            // Active sprites under the cell only, following the default of
            // GetComponentsInChildren.
            return this.GetCell(i, j).GetComponentsInChildren<MultiCellRendererGraphicsSprite>();
        }
    }
}
