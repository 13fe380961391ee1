/*
 * Sets the mesh UVs to four atlas corners from the inspector on Awake, and again whenever new
 * corners are passed in.
 */
using UnityEngine;

public class SetAtlasUV : MonoBehaviour {

	public Vector2[] AtlasUv = new Vector2[4];

	void Awake () {
		
		gameObject.GetComponent<MeshFilter>().mesh.uv = AtlasUv;

	}

	public void SetTextureFromAtlas (Vector2[] coords) {

		gameObject.GetComponent<MeshFilter>().mesh.uv = coords;

	}
}
