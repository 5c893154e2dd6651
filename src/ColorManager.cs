/*
 * Assigns the two players' colors from a palette and pushes them to the scene. Each setter stores
 * the color, sets a global shader color and recolors the materials found for that side. Start
 * gathers those materials and picks a random distinct pair. setStunned temporarily paints one
 * player's tagged parts in stunnedColor, setNotStunned restores the stored colors, and pressing
 * "u" rerolls the pair.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class ColorManager : MonoBehaviour
{
	public Color[] colors = new Color[] {
		Color.blue,
		Color.cyan,
		Color.green,
		Color.magenta,
		Color.white,
		Color.yellow
	};
	public Color stunnedColor;
	
	Color lastColorP1;
	Color lastColorP2;

	public Color p1Color {
		get {
			return lastColorP1;
		}
		set {
			Shader.SetGlobalColor("_player1Color", value);
			setColorForMaterials(p1Materials, value);
			lastColorP1 = value;
		}
	}

	public Color p2Color {
		get {
			return lastColorP2;
		}
		set {
			Shader.SetGlobalColor("_player2Color", value);
			setColorForMaterials(p2Materials, value);
			lastColorP2 = value;
		}
	}

	IEnumerable<Material> p1Materials;
	IEnumerable<Material> p2Materials;

	void Start () {
		// randomizeColors needs two distinct indices; with only one color, its re-roll loop could
		// never end.
		if (colors.Length < 2) {
			throw new UnityException("ColorManager requires that at least two colors are defined in unity editor");
		}

		int tintedLayer = LayerMask.NameToLayer("PlayerTinted");
		// A renderer counts as tinted if it is on the PlayerTinted layer or carries the
		// PlayerTinted tag.
		IEnumerable<Renderer> tintedRenderers = FindObjectsOfType<Renderer>().Where(r => r.gameObject.layer == tintedLayer || r.gameObject.tag == "PlayerTinted");

		 // These are deferred LINQ queries, so each enumeration reruns the scene searches.
		 // Renderers at x <= 0 go to player 1 and x > 0 to player 2, plus objects tagged P1Color
		 // or P2Color, with Distinct dropping materials listed twice.
		 p1Materials = tintedRenderers
			.Where(r => r.transform.position.x <= 0)
				.Select(r => r.material)
			.Concat(GameObject.FindGameObjectsWithTag("P1Color").Select(g => g.renderer.material))
			.Distinct();

		p2Materials = tintedRenderers
			.Where(r => r.transform.position.x > 0)
				.Select(r => r.material)
			.Concat(GameObject.FindGameObjectsWithTag("P2Color").Select(g => g.renderer.material))
			.Distinct();
		
		// initialize "lastColor" to values from inspector
		p1Color = colors[0];
		p2Color = colors[1];
		
		randomizeColors ();
	}

	Material[] materialsForTag(string tag) {
		return GameObject.FindGameObjectsWithTag(tag)
			.Select(g => g.renderer.material)
			.Distinct()
			.ToArray();
	}
	
	void updateColor(Color p1Color, Color p2Color) {
		this.p1Color = p1Color;
		this.p2Color = p2Color;
	}

	void setStunned(string playerTag) {
		string colorTag = playerTag + "Color";

		// Searches under the object tagged "P1" or "P2" for child renderers tagged "P1Color" or
		// "P2Color", skipping any named blood or bloodExplosion.
		IEnumerable<Material> materials = GameObject.FindGameObjectWithTag (playerTag).GetComponentsInChildren<Renderer> ()
			.Where (r => r.tag == colorTag && r.name != "blood" && r.name != "bloodExplosion")
			.Select (r => r.material);

		foreach (var material in materials) {
			Color newColor = stunnedColor;
			// Each material keeps its own alpha, so transparent parts stay transparent.
			newColor.a = material.color.a;
			material.color = newColor;
		}
	}

	public void P1SetStunned() {
		setStunned ("P1");
	}

	public void P2SetStunned() {
		setStunned ("P2");
	}

	public void setNotStunned() {
		setColorForMaterials (p1Materials, lastColorP1);
		setColorForMaterials (p2Materials, lastColorP2);
	}

	void setColorForMaterials(IEnumerable<Material> materials, Color color) {
		foreach(Material m in materials) {
			string colorKey;
			// scale particles use `_TintColor` propert/ while other objects use `_Color`
			if (m.HasProperty("_TintColor")) {
				colorKey = "_TintColor";
			}
			else if (m.HasProperty("_Color")) {
				colorKey = "_Color";
			}
			else {
				throw new UnityException("Material " + m + " does not have _MainColor or _TintColor property");
			}

			// Only RGB changes; alpha stays whatever the material already had.
			float alpha = m.GetColor(colorKey).a;
			color.a = alpha;
			m.SetColor(colorKey, color);
		}
	}

	void Update()
	{
		if (Input.GetKeyDown ("u")) {
			randomizeColors ();	
		}
	}
	
	void randomizeColors()
	{
		// The int overload excludes the upper bound, so indices run from 0 to Length-1; e.g. with
		// six colors and i = j = 2, j is redrawn until it differs.
		int i = UnityEngine.Random.Range(0, colors.Length);
		int j = UnityEngine.Random.Range(0, colors.Length);
		
		while (i == j)
		{
			j = UnityEngine.Random.Range(0, colors.Length);
		}

		updateColor(colors[i], colors[j]);
	}
}
