/*
 * Extends Unity's 2D physics raycaster so that, among the hits that carry a MapCell, only one
 * survives: the cell with the highest line index and, within that line, the highest I. Hits
 * without a MapCell stay in the list untouched.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections.Generic;
using Jalmeria.Map;

namespace Jalmeria
{
    public class MapRaycaster : Physics2DRaycaster
    {
        public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            base.Raycast(eventData, resultAppendList);

            RaycastResult? lastMaxResult = null;
            int maxLineIndex = 0;
            int maxI = 0;

            for (int i = 0; i < resultAppendList.Count; ++i)
            {
                RaycastResult r = resultAppendList[i];
                MapCell cell = r.gameObject.GetComponent<MapCell>();

                if(cell != null)
                {
                    int lineIndex, cellI;
                    ExtractResultOrderingInfo(cell, out lineIndex, out cellI);

                    // A cell wins when it is the first cell seen or its (line, I) pair is strictly
                    // greater; on a tie the earlier cell stays. Example: hits at (2,3), (3,0),
                    // (3,1) leave only (3,1).
                    if (!lastMaxResult.HasValue || ((lineIndex > maxLineIndex) || (lineIndex == maxLineIndex && cellI > maxI)))
                    {
                        if (lastMaxResult.HasValue)
                        {
                            resultAppendList.Remove(lastMaxResult.Value);
                            // The previous winner sat before index i, so removing it shifts the
                            // current hit back one slot; stepping i back keeps the loop from
                            // skipping the next hit. The else branch below steps back for the same
                            // reason when it removes the current hit.
                            i -= 1;
                        }
                           
                        lastMaxResult = r;
                        maxLineIndex = lineIndex;
                        maxI = cellI;
                    }
                    else
                    {
                        resultAppendList.Remove(r);
                        i -= 1;
                    }
                }
            }
        }

        void ExtractResultOrderingInfo(MapCell cell, out int lineIndex, out int i)
        {
            lineIndex = cell.GetCellLineIndex();
            i = cell.I;
        }
    }
}
