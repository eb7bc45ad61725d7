/*
 * Builds a square height map with the diamond-square method. Corners are set at random, then
 * repeated passes set each square's center from its four corners and each edge midpoint from its
 * neighbors, each plus a random offset in [-dh, dh]. Any cell with a value in preDefinedHeights
 * takes that value instead. A given seed reproduces the same map, since it resets Unity's shared
 * random state, which every other Random call also uses.
 */
namespace Jalmeria.Map
{
    using Jalmeria.Save;
    using UnityEngine;

    public class DiamondShapeUtility
    {
        private static void initTerrainArray(int[][] terrain, int?[][] preDefinedHeights, float dhi, int i, int j)
        {
            terrain[i][j] = preDefinedHeights != null && preDefinedHeights[i][j] != null ? (int)preDefinedHeights[i][j] : (int)DhRandom(dhi);
        }

        public static int[][] GetDiamondShapeHeightMap(int size, float dhi, int scale, int? seed, int?[][] preDefinedHeights)
        {
            if (seed != null)
                Random.InitState((int)seed);

            // The passes land on whole grid cells when size is 2^n + 1, for example 9 or 65.
            int[][] terrain = new int[size][];
            for (int i = 0; i < size; i++)
            {
                terrain[i] = new int[size];
            }

            // r : range
            // hr : half range
            // dh : dhi delta height initial
            //Initialiser les 4 coins de la map
            initTerrainArray(terrain, preDefinedHeights, dhi, 0, 0); //0 0
            initTerrainArray(terrain, preDefinedHeights, dhi, size - 1, 0); //max 0
            initTerrainArray(terrain, preDefinedHeights, dhi, size - 1, size - 1); //max max
            initTerrainArray(terrain, preDefinedHeights, dhi, 0, size - 1); //0 max

            float dh = dhi;
            int range;
            range = size - 1;
            do
            {
                int halfRange = range / 2;

                //Définir les carrés => diamant
                for (int i = range / 2; i < size; i += range)
                {
                    for (int j = range / 2; j < size; j += range)
                    {
                        // The four-corner average uses integer division; the cast then truncates
                        // toward zero after the random offset is added.
                        terrain[i][j] = preDefinedHeights == null || preDefinedHeights[i][j] == null ? (int)((terrain[i - range / 2][j - range / 2] + terrain[i + range / 2][j - range / 2] + terrain[i + range / 2][j + range / 2] + terrain[i - range / 2][j + range / 2]) / 4 + DhRandom(dh)) : (int)preDefinedHeights[i][j];
                    }
                }

                bool alternate = true;
                // Rows at halfRange steps alternate between columns starting at halfRange and at
                // 0. For size 9 and range 8, row 0 sets column 4, row 4 sets columns 0 and 8, and
                // row 8 sets column 4.
                for (int i = 0; i < size; i += halfRange)
                {
                    for (int j = alternate ? halfRange : 0; j < (alternate ? size - 1 : size); j += range)
                    {
                        //Définir les losanges => carré
                        int sum = 0;
                        int sumCount = 0;
                        // Points on the border have only three neighbors in range, so only the
                        // neighbors present are averaged.
                        if (i - range / 2 >= 0)
                        {
                            sum += terrain[i - range / 2][j];
                            sumCount++;
                        }
                        if (j - range / 2 >= 0)
                        {
                            sum += terrain[i][j - range / 2];
                            sumCount++;
                        }
                        if (i + range / 2 <= size - 1)
                        {
                            sum += terrain[i + range / 2][j];
                            sumCount++;
                        }
                        if (j + range / 2 <= size - 1)
                        {
                            sum += terrain[i][j + range / 2];
                            sumCount++;
                        }
                        terrain[i][j] = preDefinedHeights == null || preDefinedHeights[i][j] == null ? (int)(sum / sumCount + DhRandom(dh)) : (int)preDefinedHeights[i][j];
                    }
                    alternate = !alternate;
                }
                range /= 2;
                // Roughness stays at dhi for the coarse passes and halves on each pass after range
                // drops below (size-1)/scale. With size 9 and scale 2, the passes with range 8 and
                // 4 use dhi and the pass with range 2 uses dhi/2.
                if (range < (size - 1) / scale)
                    dh /= 2;
            }
            while (range >= 2);

            return terrain;
        }

        private static float DhRandom(float dh)
        {
            return Random.Range(-dh, dh);
        }
    }
}
