/*
 * Animates an item on the map as it jumps from its current cell to a destination cell, then runs
 * an optional end action. The constructor reads the item's map and its origin and destination
 * cells, and picks the front cell: the destination if its line index is greater, otherwise the
 * origin, ties included. It then starts a tween sequence. Halfway through, a part-2 method moves
 * the entity to the destination cell, re-fetches the animated element and starts a second
 * sequence. The end action can add the item to a stockpile, destroy it, or be absent.
 */
using DG.Tweening;
using Jalmeria.Map;
using Jalmeria.Map.Renderer;
using Jalmeria.Village;
using Jalmeria.Village.Manager;
using UnityEngine;
using UnityEngine.UI;

namespace Jalmeria
{
    /// <summary>
    /// Represent an item which is flying from its position to the destination cell
    /// </summary>
    public class FlyingItem
    {
        /// <summary>
        /// Height of the arc above the cell, in local units.
        /// </summary>
        private const float DY = 225;
        /// <summary>
        /// T1 is the duration of the drop at the end, and of the rise when the origin cell is in
        /// front. T2 is the duration of the sideways move.
        /// </summary>
        private const float T1 = 1f;
        private const float T2 = 1.5f;
        private const float APOGEE_DY = 50;
        /// <summary>
        /// the flying item on the map
        /// </summary>
        private MapEntity itemEntity;

        private Vector2I destCellPos;

        /// <summary>
        /// The centre element of the entity's renderer grid. It is the only transform the tweens
        /// move, so it must be re-fetched whenever the entity changes cell.
        /// </summary>
        private CellElement middleElement;

        private StockManager stockManager;

        private LevelMap levelMap;

        private MapCell origCell, destCell, frontCell;

        /// <summary>
        /// Stays null when no end action is set. It is read only by the part-2 methods, which run
        /// as tween callbacks after the constructor has returned, so the chained constructors can
        /// still assign it in time.
        /// </summary>
        private TweenCallback callback;

        public FlyingItem(ItemOnMap itemOnMap, Vector2I destCellPos, StockManager stockManager, float delay = 0)
            : this(itemOnMap, destCellPos, delay)
        {
            this.stockManager = stockManager;

            callback = AddToStockpile;
        }

        public FlyingItem(ItemOnMap itemOnMap, Vector2I destCellPos, bool destroyOnFinish, float delay = 0)
            : this(itemOnMap, destCellPos, delay)
        {
            if (destroyOnFinish)
            {
                callback = DestroyItem;
            }
        }

        public FlyingItem(ItemOnMap itemOnMap, Vector2I destCellPos, float delay = 0)
        {
            this.destCellPos = destCellPos;
            itemEntity = itemOnMap.GetComponent<MapEntity>();
            MapEntityRenderer renderer = itemOnMap.GetComponent<MapEntityRenderer>();
            levelMap = renderer.GetLevelMap();
            UpdateMiddleElement();
            origCell = levelMap.GetCell(itemEntity.positionOnMap);
            destCell = levelMap.GetCell(destCellPos);
            frontCell = origCell.GetCellLineIndex() < destCell.GetCellLineIndex() ? destCell : origCell;
            Sequence movingSeq = DOTween.Sequence();
            movingSeq.AppendInterval(delay);
            // Origin in front: rise T1, then slide sideways by the cell offset while still under
            // the origin cell, then switch cells. Total is delay + 1 + 1.5 + 1 = 3.5 s.
            // Destination in front: rise T2/3 = 0.5 s, then switch cells, then slide. Total is
            // delay + 3 s.
            if (frontCell == origCell)
            {
                Vector2 pos1 = new Vector2(0, DY);
                Vector2 pos2 = new Vector2(0, DY) + DistBetweenCells();
                movingSeq.Append(middleElement.transform.DOLocalMove(pos1, T1).SetEase(Ease.InOutCubic));
                movingSeq.Append(middleElement.transform.DOLocalMove(pos2, T2).SetEase(Ease.InOutCubic));
                movingSeq.AppendCallback(OrigCellOnFrontMovePart2);
            }
            else
            {
                movingSeq.Append(middleElement.transform.DOLocalMoveY(DY, T2 / 3)
                    .SetEase(Ease.InOutCubic));
                movingSeq.AppendCallback(DestCellOnFrontMovePart2);
            }
        }

        private void UpdateMiddleElement()
        {
            MapEntityRenderer renderer = itemEntity.GetComponent<MapEntityRenderer>();
            CellElement[][] ce = renderer.GetCellElements(levelMap);
            // Takes the middle row and middle column, for example [1][1] for a 3x3 grid or a 2x2
            // grid. This assumes every row has the length of row 0.
            middleElement = ce[ce.Length / 2][ce[0].Length / 2];
        }

        private void OrigCellOnFrontMovePart2()
        {
            AddToDestCell();
            // The new middle element belongs to the destination cell, so it is placed straight
            // above that cell. The sideways move before the switch already ended at this same
            // screen spot.
            middleElement.transform.localPosition = new Vector2(0, DY);
            Sequence movingSeq = DOTween.Sequence();
            movingSeq.Append(middleElement.transform.DOLocalMoveY(0, T1)
                .SetEase(Ease.InOutCubic));
            if (callback != null)
            {
                movingSeq.AppendCallback(callback);
            }
        }

        private void AddToDestCell()
        {
            levelMap.RemoveEntityFromMap(itemEntity);
            itemEntity.positionOnMap = destCellPos;
            levelMap.AddEntityToMap(itemEntity);
            // Must come after the re-add, because the renderer's cell elements depend on the
            // entity's new position.
            UpdateMiddleElement();
        }

        private Vector2 DistBetweenCells()
        {
            // Example: origin at (0,0) and destination at (100,-50) give (100,-50).
            return destCell.transform.localPosition - origCell.transform.localPosition;
        }

        private void DestCellOnFrontMovePart2()
        {
            AddToDestCell();
            // Placing the element at the same offset backwards keeps it visually above the origin
            // cell right after the switch. The slide to (0, DY) then carries it over the
            // destination.
            middleElement.transform.localPosition = new Vector2(0, DY) - DistBetweenCells();
            Vector2 pos2 = new Vector2(0, DY);
            Sequence movingSeq = DOTween.Sequence();
            movingSeq.Append(middleElement.transform.DOLocalMove(pos2, T2).SetEase(Ease.InOutCubic));
            movingSeq.Append(middleElement.transform.DOLocalMoveY(0, T1)
                .SetEase(Ease.InOutCubic));
            if (callback != null)
            {
                movingSeq.AppendCallback(callback);
            }
        }

        private void DestroyItem()
        {
            // Fades the entity out over T2, using the village's level map rather than the levelMap
            // field.
            MapUtility.RemoveMapEntityWithFadeOut(itemEntity, Village.Village.Instance.levelMap, true, T2);
        }

        private void AddToStockpile()
        {
            stockManager.FlyingItemMoveFinished(itemEntity.GetComponent<ItemOnMap>());
        }
    }
}
