/*
 * Draws an editor gizmo of crossing diagonal lines that match the isometric cell slope, with
 * spacing set by size and colour by color.
 */
using UnityEngine;

namespace Jalmeria.Map
{
	[DisallowMultipleComponent]
	public class Grid : MonoBehaviour 
	{
	    /// <summary>
	    /// The default is 88/2/50 = 0.88 world units.
	    /// </summary>
	    public float size = MapCell.CELL_WIDTH / 2f / 50f;
	    public Color color = Color.white;

		void OnDrawGizmos () 
		{
	        Gizmos.color = this.color;
	        // Lines start a quarter step in and advance by half a step. Each pair spans 200·size
	        // horizontally and 100·size vertically, a slope of ±0.5 that matches the 88 by 44
	        // cell.
	        for (float i = -100 * this.size + this.size / 4; i < 100 * this.size; i += this.size / 2)
	        {
	            Gizmos.DrawLine(new Vector3(-100 * this.size, i - 50 * this.size, 0), new Vector3(100 * this.size, i + 50 * this.size, 0));
	            Gizmos.DrawLine(new Vector3(-100 * this.size, i + 50 * this.size, 0), new Vector3(100 * this.size, i - 50 * this.size, 0));
	        }
		}
	}	
}
