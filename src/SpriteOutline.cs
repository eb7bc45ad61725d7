/*
 * While enabled, the sprite's outline shader property is set to on with the chosen color, and this
 * repeats every frame, in edit mode too. Disabling sets it off. A property block affects only this
 * renderer and keeps its other block values.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SpriteOutline : MonoBehaviour {
	
	public Color color = Color.white;

	private SpriteRenderer spriteRenderer;

	void OnEnable() {
		spriteRenderer = GetComponent<SpriteRenderer>();
		UpdateOutline(true);
	}

	void OnDisable() {
		UpdateOutline(false);
	}

	void Update() {
		UpdateOutline(true);
	}

	void UpdateOutline(bool outline) {
		MaterialPropertyBlock mpb = new MaterialPropertyBlock();
		spriteRenderer.GetPropertyBlock(mpb);
		mpb.SetFloat("_Outline", outline ? 1f : 0f);
		mpb.SetColor("_OutlineColor", color);
		spriteRenderer.SetPropertyBlock(mpb);
	}
}
