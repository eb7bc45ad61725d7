/*
 * Stores a per-cell grid of physical spaces as columns indexed by i, each holding cells indexed by
 * j. Width is the column count and Height is the length of the first column, so the grid is
 * treated as rectangular, which is the shape Init builds. Init must run before cells are read,
 * because the constructor leaves an empty grid.
 */
using UnityEngine;

namespace Jalmeria.Map.Physics {
	public class PhysicsModel : MonoBehaviour {

        public PhysicsModelCellColumn[] columns;
        public bool canBeOverridden;

        public PhysicsModel()
        {
            columns = new PhysicsModelCellColumn[0];
        }

        public int Width
        {
            get { return columns.Length; }
        }

        public int Height
        {
            get { return Width == 0 ? 0 : columns[0].cells.Length; }
        }

        public PhysicalSpace[] SetSpacesAt(int i, int j, PhysicalSpace[] spaces) {
            // Replaces the cell's array and returns the array that was assigned.
            return columns[i].cells[j].physicalSpaces = spaces;
        }

		public PhysicalSpace[] GetSpacesAt(int i, int j) {
			return GetCellAt(i, j).physicalSpaces;
        }

        public PhysicsModelCell GetCellAt(int i, int j) {
            return columns[i].cells[j];
        }
        

        /// <summary>
        /// Rebuilds the whole grid, discarding any earlier contents, and gives every cell an empty
        /// space array.
        /// </summary>
        public void Init(int width, int height)
        {

            columns = new PhysicsModelCellColumn[width];
            for(int i = 0; i < width; i++)
            {
                columns[i] = new PhysicsModelCellColumn();
                columns[i].cells = new PhysicsModelCell[height];

                for(int j = 0; j < height; j++)
                {
                    columns[i].cells[j] = new PhysicsModelCell();
                    columns[i].cells[j].physicalSpaces = new PhysicalSpace[0];
                }
            }
        }
        
    }
}
