using Jalmeria.Map;
using UnityEngine;

/// <summary>
/// Test script that moves a sprite across isometric cells once A is pressed.
/// </summary>
public class TestAnimMove : MonoBehaviour
{
    public LevelMap levelMap;

    public Vector2I startCellCoords;
    public Vector2I directionInCell;

    public float speed;

    private Vector2 direction;
    private SpriteRenderer spriteRenderer;
    private MapCell currentCell;
    private bool animate;

    public float distBeforeCellChange;
    private bool shiftedInAdvance;

    // Use this for initialization
    void Start()
    {
        // Converts a cell step into screen space for 88x44 isometric tiles. For example, (1,0)
        // becomes (44, -22).
        direction = new Vector2((directionInCell.x - directionInCell.y) * MapCell.CELL_WIDTH / 2, -(directionInCell.x + directionInCell.y) * MapCell.CELL_HEIGHT / 2);
        spriteRenderer = GetComponent<SpriteRenderer>();
        currentCell = levelMap.GetCell(startCellCoords);
        UpdateSpriteOrder();

    }

    // Update is called once per frame
    void Update()
    {
        if (animate)
        {
            Vector2 diff = direction * speed * Time.deltaTime;
            transform.Translate(diff);
            distBeforeCellChange -= diff.magnitude;

            // Sorting order is bumped once the sprite crosses into the next cell, half a cell before
            // the cell switch below, so the sprite draws above the new row.
            if (!shiftedInAdvance && distBeforeCellChange < direction.magnitude / 2)
            {
                shiftedInAdvance = true;
                ++spriteRenderer.sortingOrder;
            }

            if (distBeforeCellChange < 0)
            {
                // Carries the overshoot over, so the next change happens one cell-length later.
                distBeforeCellChange += direction.magnitude;
                MapCell nextCell = levelMap.GetCell(currentCell.I + directionInCell.x, currentCell.J + directionInCell.y);
                // Vertical offset compensates for the altitude difference between cells.
                transform.Translate(0, nextCell.Altitude - currentCell.Altitude, 0);
                currentCell = nextCell;
                UpdateSpriteOrder();
                shiftedInAdvance = false;
            }
        }
        else if (Input.GetKeyDown(KeyCode.A)) animate = true;
    }

    private void UpdateSpriteOrder()
    {
        spriteRenderer.sortingOrder = currentCell.GetCellLineIndex();
    }
}
