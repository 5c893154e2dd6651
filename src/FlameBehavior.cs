/*
 * Animates a flame billboard. Each frame it eases its size toward a random target and turns to
 * face the camera around the vertical axis only. At random intervals of 0.1 to 0.9 seconds it
 * jumps the material's texture offset to one of six entries.
 */
using UnityEngine;

public class FlameBehavior : MonoBehaviour {
	
	private const float minScale = 0.9f;
	private const float maxScale = 1.4f;
	
	private const float minSpriteDuration = 0.1f;
	private const float maxSpriteDuration = 0.9f;
	
	public readonly Vector2[] flameOffsets = new Vector2[] {
		new Vector2(0.0f, 0.0f),
		new Vector2(0.25f, 0.0f),
		new Vector2(0.5f, 0.0f),
		new Vector2(0.75f, 0.0f),
		new Vector2(0.5f, 0.5f),
		new Vector2(0.75f, 0.5f)
	};
	
	private float scale = maxScale;
	private float targetScale = -0.25f;
	
	private float remainingSpriteDuration = minSpriteDuration;
	
	void Update() {
		// A factor of deltaTime*5 closes about 8% of the gap per frame at 60 fps. The first target
		// of -0.25 makes the flame shrink from 1.4 until it is within 0.08 of that target; after
		// that, random targets in the 0.9–1.4 range take over.
		scale = Mathf.Lerp(scale, targetScale, Time.deltaTime * 5);
		if (Mathf.Abs(targetScale - scale) < 0.08f) {
			targetScale = Random.Range(minScale, maxScale);
		}
		transform.localScale = new Vector3(scale, scale * 2, scale);
		transform.up = Vector3.up;
		
		Vector3 cameraDirection = Camera.main.transform.position - transform.position;
		// Zeroing y keeps the flame upright, turning only around the vertical axis.
		cameraDirection.y = 0;
		transform.forward = cameraDirection.normalized;
		
		remainingSpriteDuration -= Time.deltaTime;
		if (remainingSpriteDuration < 0) {
			renderer.material.mainTextureOffset = flameOffsets[Random.Range(0, flameOffsets.Length)];
			remainingSpriteDuration = Random.Range(minSpriteDuration, maxSpriteDuration);
		}
		
	}
}
