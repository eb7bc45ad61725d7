/*
 * Draws a terrain cell as a base skin, then repeats skins further down in steps of
 * repetitionHeight while the largest altitude difference toward the SW and SE neighbours still
 * exceeds it. Skins cycle from a start index that is randomised on init and saved, and any
 * altitude change rebuilds all sprites.
 */
using Jalmeria.Attribute;
using UnityEngine;

namespace Jalmeria.Map.Renderer 
{
	/// <summary>
	/// A renderer for terrain.
	/// </summary>
	public class TerrainRenderer : MapEntityRenderer
	{ 
		public Sprite[] skins;

		[FieldToSave]
        public int startSkinIndex; // The index of the current sprite displayed

		public int repetitionHeight = 90, commonDy = -47;

		public override void OnInit()
		{
			startSkinIndex = Random.Range(0, skins.Length);
		}

		protected override void AddSprites(LevelMap levelMap)
        {
			int skinIndex = startSkinIndex;
			AddSpriteFromSpriteRef(levelMap, skins[skinIndex], commonDy, 0);
			skinIndex = (skinIndex + 1) % skins.Length;
			int maxAltDiff = levelMap.GetMaxAltDiff(MapEntity.positionOnMap, new LevelMap.Direction[] { LevelMap.Direction.SW, LevelMap.Direction.SE });
			int n = 1;
			// With repetitionHeight 90 and commonDy -47, a difference of 200 goes 200, 110, 20,
			// adding two skins at dy -137 and -227 with z indices -1 and -2.
			while(maxAltDiff > repetitionHeight)
			{
				maxAltDiff -= repetitionHeight;
				AddSpriteFromSpriteRef(levelMap, skins[skinIndex], commonDy + n * -repetitionHeight, -n);
				skinIndex = (skinIndex + 1) % skins.Length;
				n++;
			}
		}

		public override void CellAltitudeChanged(MapCell cell)
		{
			UpdateRenderer(GetLevelMap());
		}

		public override Sprite GetPreviewSprite()
		{
			if(skins == null || skins.Length == 0)
				return null;
			return skins[0];
		}
	}
}
