/*
 * Draws a water map entity from sprite arrays chosen by its water height and, on cells whose water
 * altitude is zero, adds coast-wave sprites along each side that borders dry land. AddSprites
 * picks the water sprite or sprites through GetH, then calls AddCoastWaves, which checks the three
 * neighbours on each of the four sides. GetWaterSituation and HasNoWater pack each side's
 * neighbours into a three-bit situation number, and a switch maps that number to one wave prefab.
 * ChangeWaterHeight stores a new height and renders again through the base class.
 */
using ExposeProperty;
using System.Collections.Generic;
using Jalmeria.Attribute;
using UnityEngine;

namespace Jalmeria.Map.Renderer
{
    public class WaterRenderer : MapEntityRenderer
    {
        public Material waterMaterial;
        public Sprite[] oneBlockSprites;
        public Sprite[] twoBlocksBottomSprites;
        public Sprite greatHeightTopSprite;

        public GameObject coastWaveE, coastWaveE_inv, coastWaveN, coastWaveN_inv;
        public GameObject coastWaveNE_E, coastWaveNE_N, coastWaveNW_N, coastWaveNW_W;
        public GameObject coastWaveS, coastWaveS_inv, coastWaveSE_E, coastWaveSE_S;
        public GameObject coastWaveSW_S, coastWaveSW_W, coastWaveW, coastWaveW_inv;

        /// <summary>
        /// Water height, marked FieldToSave; it selects the sprite tier through GetH and is passed
        /// to every sprite call here.
        /// </summary>
        [FieldToSave]
        public int height;

        private const int WATER_Z_INDEX = 9;

        /// <summary>
        /// Neighbour triples for each side, in bit order: in GetWaterSituation the first direction
        /// is worth 4, the middle one 2 and the last one 1.
        /// </summary>
        private static readonly LevelMap.Direction[] N_SITUATION_DIRS = new LevelMap.Direction[]
        {
            LevelMap.Direction.NW, LevelMap.Direction.N, LevelMap.Direction.NE
        };

        private static readonly LevelMap.Direction[] S_SITUATION_DIRS = new LevelMap.Direction[]
        {
            LevelMap.Direction.SW, LevelMap.Direction.S, LevelMap.Direction.SE
        };

        private static readonly LevelMap.Direction[] E_SITUATION_DIRS = new LevelMap.Direction[]
        {
            LevelMap.Direction.NE, LevelMap.Direction.E, LevelMap.Direction.SE
        };

        private static readonly LevelMap.Direction[] W_SITUATION_DIRS = new LevelMap.Direction[]
        {
            LevelMap.Direction.NW, LevelMap.Direction.W, LevelMap.Direction.SW
        };

        protected override void AddSprites(LevelMap levelMap)
        {
            int h = GetH(height);

            // Low tiers use a single sprite from oneBlockSprites; higher tiers stack the top
            // sprite at height with a bottom sprite placed 22 lower.
            if (h <= oneBlockSprites.Length)
            {
                SpriteRenderer sr = AddSpriteFromSpriteRef(levelMap, oneBlockSprites[h - 1], height, WATER_Z_INDEX);
                sr.material = waterMaterial;
            }
            else
            {
                SpriteRenderer sr = AddSpriteFromSpriteRef(levelMap, greatHeightTopSprite, height, WATER_Z_INDEX);
                sr.material = waterMaterial;

                // Bottom tiers continue after the one-block tiers. Example with 2 one-block and 3
                // bottom sprites: height 35 gives h 4, so bottom index 4 - 2 - 1 = 1, drawn at 13.
                sr = AddSpriteFromSpriteRef(levelMap, twoBlocksBottomSprites[h - oneBlockSprites.Length - 1], height - 22, WATER_Z_INDEX);
                sr.material = waterMaterial;
            }

            AddCoastWaves(levelMap);
        }

        /// <summary>
        /// Tier is ceil(height / 10), clamped to 1 through the total sprite count. Example: height
        /// 0 gives 1, height 21 gives 3, and with 5 sprites in all height 80 gives 5.
        /// </summary>
        private int GetH(int height) => (int) Mathf.Max(1, Mathf.Min(oneBlockSprites.Length + twoBlocksBottomSprites.Length, Mathf.Ceil(height / 10f)));

        public override Sprite GetPreviewSprite() => null;

        /// <summary>
        /// Stores the height that AddSprites reads and calls UpdateRenderer with the current level
        /// map.
        /// </summary>
        public void ChangeWaterHeight(int newHeight)
        {
            height = newHeight;
            UpdateRenderer(GetLevelMap());
        }

        private void AddCoastWaves(LevelMap levelMap)
        {
            MapCell cell = levelMap.GetCell(GetComponent<MapEntity>().positionOnMap);

            // Waves are only added where the cell's water altitude is zero.
            if (MapUtility.GetWaterAltitude(cell) == 0)
            {
                List<GameObject> coastWavesToAdd = new List<GameObject>();

                // Situation values: 0 adds no wave; 1 or 3 (last corner dry, with or without the
                // middle) uses that corner's wave; 4 or 6 uses the first corner's wave; 2 (only
                // the middle dry) uses the _inv wave; 5 or 7 (both corners dry) uses the straight
                // wave. Example for N: NW dry, N water, NE dry gives 4 + 0 + 1 = 5, so coastWaveN.
                switch (GetWaterSituation(levelMap, LevelMap.Direction.N))
                {
                    case 1:
                    case 3:
                        coastWavesToAdd.Add(coastWaveNE_N);
                        break;
                    case 2:
                        coastWavesToAdd.Add(coastWaveN_inv);
                        break;
                    case 4:
                    case 6:
                        coastWavesToAdd.Add(coastWaveNW_N);
                        break;
                    case 5:
                    case 7:
                        coastWavesToAdd.Add(coastWaveN);
                        break;
                }

                switch (GetWaterSituation(levelMap, LevelMap.Direction.S))
                {
                    case 1:
                    case 3:
                        coastWavesToAdd.Add(coastWaveSE_S);
                        break;
                    case 2:
                        coastWavesToAdd.Add(coastWaveS_inv);
                        break;
                    case 4:
                    case 6:
                        coastWavesToAdd.Add(coastWaveSW_S);
                        break;
                    case 5:
                    case 7:
                        coastWavesToAdd.Add(coastWaveS);
                        break;
                }

                switch (GetWaterSituation(levelMap, LevelMap.Direction.E))
                {
                    case 1:
                    case 3:
                        coastWavesToAdd.Add(coastWaveSE_E);
                        break;
                    case 2:
                        coastWavesToAdd.Add(coastWaveE_inv);
                        break;
                    case 4:
                    case 6:
                        coastWavesToAdd.Add(coastWaveNE_E);
                        break;
                    case 5:
                    case 7:
                        coastWavesToAdd.Add(coastWaveE);
                        break;
                }

                switch (GetWaterSituation(levelMap, LevelMap.Direction.W))
                {
                    case 1:
                    case 3:
                        coastWavesToAdd.Add(coastWaveSW_W);
                        break;
                    case 2:
                        coastWavesToAdd.Add(coastWaveW_inv);
                        break;
                    case 4:
                    case 6:
                        coastWavesToAdd.Add(coastWaveNW_W);
                        break;
                    case 5:
                    case 7:
                        coastWavesToAdd.Add(coastWaveW);
                        break;
                }

                // Unassigned wave prefabs are skipped; each wave is passed WATER_Z_INDEX + 1 and
                // the water height.
                foreach (GameObject o in coastWavesToAdd)
                    if (o != null)
                        AddSpriteFromGameObject(levelMap, o, WATER_Z_INDEX + 1, height);
            }
        }

        /// <summary>
        /// Diagonal directions have no triple and give 0, which adds no wave.
        /// </summary>
        private int GetWaterSituation(LevelMap levelMap, LevelMap.Direction dir)
        {
            switch (dir)
            {
                case LevelMap.Direction.N:
                    return GetWaterSituation(levelMap, N_SITUATION_DIRS);
                case LevelMap.Direction.S:
                    return GetWaterSituation(levelMap, S_SITUATION_DIRS);
                case LevelMap.Direction.E:
                    return GetWaterSituation(levelMap, E_SITUATION_DIRS);
                case LevelMap.Direction.W:
                    return GetWaterSituation(levelMap, W_SITUATION_DIRS);
                default:
                    return 0;
            }
        }

        private int GetWaterSituation(LevelMap levelMap, LevelMap.Direction[] dirs)
        {
            int situation = HasNoWater(levelMap, dirs[0]) * 4
                          + HasNoWater(levelMap, dirs[1]) * 2
                          + HasNoWater(levelMap, dirs[2]) * 1;

            return situation;
        }

        /// <summary>
        /// Check if there is no water in the given direction.
        /// </summary>
        /// <returns> 1 : Yes, there is no water / 0 : There is water </returns>
        private int HasNoWater(LevelMap levelMap, LevelMap.Direction dir)
        {
            Vector2I position = MapEntity.positionOnMap + LevelMap.DirectionToVector(dir);

            bool cellExists = levelMap.CellExists(position);

            // A neighbour outside the map counts as water, so a missing cell never sets a
            // situation bit.
            if (!cellExists || cellExists && MapUtility.GetWaterHeight(position, levelMap) > 0)
                return 0;

            return 1;
        }
    }
}
