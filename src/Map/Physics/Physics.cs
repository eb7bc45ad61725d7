/*
 * Defines the floor and floor-part vocabulary used for collisions and the rules for comparing and
 * merging physical spaces. Floor parts are single bits, so one PhysicalSpace can hold several
 * parts OR'ed together, and two spaces collide only when they share an absolute floor and at least
 * one part bit. The absolute floor is the space's local floor plus the owning entity's first
 * floor. AddModels merges one PhysicsModel into another cell by cell using the same floor
 * arithmetic.
 */
using UnityEngine;
using Jalmeria.Map.Renderer;

namespace Jalmeria.Map.Physics {
    /// <summary>
    /// Manages Physics
    /// </summary>
    public static class Physics {

        public const int FLOOR_PART_COUNT = 10;

        public enum FloorEnum {
            Terrain = -1,
            UnderwaterFloor = 0,
            Floor1 = 1,
            Floor2 = 2,
            Floor3 = 3,
            Floor4 = 4,
            Floor5 = 5,
        }

        public enum FloorPartEnum {
            Ground = 1 << 0,
            N_Corner = 1 << 1,
            NW_Border = 1 << 2,
            NE_Border = 1 << 3,
            W_Corner = 1 << 4,
            Center = 1 << 5,
            E_Corner = 1 << 6,
            SW_Border = 1 << 7,
            SE_Border = 1 << 8,
            S_Corner = 1 << 9,
            Overall = 1 << 10,
        }



        /// <summary>
        /// Tests every pair of spaces and stops at the first collision; if either array is empty
        /// the result is false.
        /// </summary>
        public static bool Collides(PhysicalSpace[] entity1CellSpaces, int entity1FirstFloor, PhysicalSpace[] entity2CellSpaces, int entity2FirstFloor) {
            foreach (PhysicalSpace entity1CellSpace in entity1CellSpaces) {
                foreach (PhysicalSpace entity2CellSpace in entity2CellSpaces) {
                    if(Collides(entity1CellSpace, entity1FirstFloor, entity2CellSpace, entity2FirstFloor)) {
                        return true;
                    }
                }
            }

            return false;
        }

        private static bool Collides(PhysicalSpace space1, int firstFloor1, PhysicalSpace space2, int firstFloor2) {
            // Example: floor 0 with first floor 1 and floor 1 with first floor 0 are both absolute
            // floor 1, and Center|Ground against Center shares the Center bit, so they collide.
            return ((space1.floor + firstFloor1 == space2.floor + firstFloor2) && (space1.part & space2.part) != 0);
        }



        public static void AddModels(PhysicsModel model1, PhysicsModel model2)
        {
            AddModels(model1, model2, new Vector2I(0, 0), 0);
        }

        /// <summary>
        /// Copies each space of model2 into model1 shifted by offset, with its floor raised by
        /// model2Floor. model1 must already contain every shifted cell.
        /// </summary>
        public static void AddModels(PhysicsModel model1, PhysicsModel model2, Vector2I offset, int model2Floor)
        {
            for (int i = 0; i < model2.Width; i++)
            {
                for (int j = 0; j < model2.Height; j++)
                {
                    PhysicalSpace[] cs = model2.GetSpacesAt(i, j);
                    for (int k = 0; k < cs.Length; k++)
                    {
                        Vector2I pos = new Vector2I(i + offset.x, j + offset.y);
                        PhysicalSpace[] spaces = model1.GetSpacesAt(pos.x, pos.y);

                        PhysicalSpace ps = cs[k];
                        ps.floor += model2Floor;

                        // A space on a floor that already exists in the target cell has its part
                        // bits OR'ed into the existing space; otherwise the cell's array grows by
                        // one, with ps passed for the new slot.
                        int index = FindSpaceIndexWithFloor(spaces, ps.floor);
                        if( index != -1 )
                        {
                            model1.columns[pos.x].cells[pos.y].physicalSpaces[index].part |= ps.part;
                        }
                        else
                        {
                            model1.SetSpacesAt(pos.x, pos.y, Utility.ChangeArraySize<PhysicalSpace>(spaces, spaces.Length + 1, ps));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the first space on the given floor, or -1 when there is none.
        /// </summary>
        private static int FindSpaceIndexWithFloor(PhysicalSpace[] spaces, int floor)
        {
            for( int i = 0; i < spaces.Length; i++ )
            {
                if (spaces[i].floor == floor)
                    return i;
            }

            return -1;
        }
        
    }
}
