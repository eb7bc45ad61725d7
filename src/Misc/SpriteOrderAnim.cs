/*
 * Replays the drawing order of a level map as an animation when Space is pressed: everything is
 * hidden, then shown again one piece every delay seconds. With decomposeElements set, every
 * SpriteRenderer under the map's cells is sorted by Compare and revealed in that order; otherwise
 * the direct children of each cell are revealed cell by cell, walking the grid along
 * anti-diagonals. StartAnim resets the cursor fields that NextStep then advances through repeated
 * Invoke calls.
 */
using DG.Tweening;
using Jalmeria.Map;
using System.Collections.Generic;
using UnityEngine;

namespace Jalmeria.Misc
{
    public class SpriteOrderAnim : MonoBehaviour
    {
        public LevelMap levelMap;
        public float delay = .5f;

        public bool decomposeElements;

        int cellI;
        int cellJ;
        int elementIndex;
        int spriteIndex;

        List<SpriteRenderer> spriteRenderers;

        void Update()
        {
            if (Input.GetKeyDown(KeyCode.Space))
                StartAnim();
        }

        void StartAnim()
        {
            // Cancelling any pending NextStep first lets a second Space press restart the
            // animation instead of running two chains at once.
            CancelInvoke("NextStep");
            cellI = cellJ = elementIndex = spriteIndex = 0;

            if(decomposeElements)
            {
                spriteRenderers = Utility.ArrayToList(levelMap.Cells.GetComponentsInChildren<SpriteRenderer>());
                foreach (SpriteRenderer sr in spriteRenderers)
                    sr.gameObject.SetActive(false);

                // Bubble sort
                bool sorted;
                do
                {
                    sorted = true;
                    for (int x = 0; x < spriteRenderers.Count - 1; x++)
                    {
                        if (Compare(spriteRenderers[x], spriteRenderers[x + 1]) > 0)
                        {
                            SpriteRenderer temp = spriteRenderers[x];
                            spriteRenderers[x] = spriteRenderers[x + 1];
                            spriteRenderers[x + 1] = temp;
                            sorted = false;
                        }
                    }
                } while (sorted == false);

                NextStep();
            }
            else
            {
                for (int i = 0; i < levelMap.size; i++)
                {
                    for (int j = 0; j < levelMap.size; j++)
                    {
                        MapCell c = levelMap.GetCell(i, j);
                        for (int k = 0; k < c.transform.childCount; k++)
                            c.transform.GetChild(k).gameObject.SetActive(false);
                    }
                }
                Invoke("NextStep", delay);
            }
        }

        /// <summary>
        /// Orders by sortingOrder, then by the x position of the grandparent object, then by
        /// descending z, so a higher z comes first.
        /// </summary>
        float Compare(SpriteRenderer sr1, SpriteRenderer sr2)
        {
            if (sr1.sortingOrder != sr2.sortingOrder)
                return sr1.sortingOrder - sr2.sortingOrder;

            // 2 layers of parent corresponds to row and column objects
            if (sr1.transform.parent.parent != sr2.transform.parent.parent)
                return sr1.transform.parent.parent.position.x - sr2.transform.parent.parent.position.x;

            return sr2.transform.position.z - sr1.transform.position.z;
        }

        void NextStep()
        {
            if(decomposeElements)
            {
                // This mode shows the first sprite at once and stops after the last one, while the
                // cell mode waits one delay before its first step.
                spriteRenderers[spriteIndex].gameObject.SetActive(true);

                spriteIndex++;

                if (spriteIndex < spriteRenderers.Count)
                    Invoke("NextStep", delay);
            }
            else
            {
                MapCell c = levelMap.GetCell(cellI, cellJ);
                // When all children of the current cell are shown, move one step along the
                // anti-diagonal (i up, j down); the recursive call passes through an empty cell at
                // once, with no delay.
                if (elementIndex == c.transform.childCount)
                {
                    elementIndex = 0;
                    cellI++;
                    cellJ--;
                    if (cellJ < 0 || cellI >= levelMap.size)
                    {
                        // Off the grid, d sends the cursor back to the mirror (j, i) of the last
                        // cell, which is the diagonal's first cell; the next diagonal then starts
                        // with j raised by one, or with i raised once j is at size - 1. Example
                        // for size 2: (0,0), (0,1), (1,0), (1,1), then the walk ends.
                        int d = cellI - 1 - cellJ;
                        cellI -= d;
                        cellJ += d;
                        if (cellJ < levelMap.size - 1)
                            cellJ++;
                        else if (cellI < levelMap.size - 1)
                            cellI++;
                        else
                            return;
                    }
                    NextStep();
                    return;
                }

                if (!decomposeElements)
                    c.transform.GetChild(elementIndex).gameObject.SetActive(true);

                elementIndex++;

                Invoke("NextStep", delay);
            }
        }
    }
}
