using UnityEngine;

namespace Jalmeria.Map.Renderer 
{
	/// <summary>
	/// A terrain renderer working with complex sprites (double ground with top soil and transitions). No repetitions.
	/// </summary>
	public class ComplexTerrainRenderer : TerrainRenderer 
	{ 
		public Sprite[] topSoilSprites, transitionSoilSprites;

		public int topSoilDy = -22, transitionSoilDy = -42;

        protected override void AddSprites(LevelMap levelMap)
		{
			base.AddSprites(levelMap);
			// Indexes by the skin chosen in the base class, so both soil arrays need at least as
			// many entries as skins; the z offsets 1 and 2 stack them above the base sprite.
			AddSpriteFromSpriteRef(levelMap, topSoilSprites[startSkinIndex], topSoilDy, 1);
			AddSpriteFromSpriteRef(levelMap, transitionSoilSprites[startSkinIndex], transitionSoilDy, 2);
		}

		public override Sprite GetPreviewSprite()
		{
			// An empty or unset top soil array gives no preview instead of throwing.
			if (topSoilSprites == null || topSoilSprites.Length == 0)
				return null;
			return topSoilSprites[0];
		}
	}
}
