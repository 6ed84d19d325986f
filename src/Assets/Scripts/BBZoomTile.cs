/*
 * Drives one image tile. It shows only while its set is the active one, loads its texture from
 * Resources once it overlaps the culling bounds, and goes back to the placeholder texture when it
 * leaves them. A tile whose resource can't be found clears its texture and deactivates, which
 * makes BBZoomSimple destroy it on the next set change.
 */
using UnityEngine;
using System.Collections;
public class BBZoomTile : MonoBehaviour {
	public string resourcePath;
	private Texture originalTexture;
	public int tileSet;
	public int rowIndex;
	public int columnIndex;


	/// <summary>
	/// A copy of the volume's bounds taken when the tile was made, so later moves of the volume
	/// aren't seen.
	/// </summary>
	public Bounds cullingVolumeBounds;





	private bool tileSetActive;

	void Awake() {
		// The prefab's texture is kept as a placeholder; periodicCheck compares against it to tell
		// whether the real image is loaded.
		originalTexture = gameObject.renderer.material.mainTexture;
	}

	public void showTexture(int setToShow) {
		if (!gameObject.active) {//destroy was called so we don't own this anymore
			return;
		}
		// Setting tileSetActive false also ends any running periodicCheck loop at its next pass.
		if (setToShow != tileSet) {
		    gameObject.renderer.enabled = false;
			tileSetActive = false;
			return;
		}
		
		

		tileSetActive = true;
		gameObject.renderer.enabled = true;
		StartCoroutine(periodicCheck());

	}

    /// <summary>
    /// Every 0.2 seconds while active, loads the image once on entering the culling bounds, and
    /// swaps back to the placeholder and hides on leaving, so only nearby tiles hold full images.
    /// </summary>
    IEnumerator periodicCheck() {
		while (tileSetActive) {

			//only change if it has a different texture or is in the culling volume
			if (insideCullingVolume()) {
				if (gameObject.renderer.material.mainTexture == originalTexture) {
					loadMyTexture();
				}
			} else {

				gameObject.renderer.material.mainTexture = originalTexture;
				gameObject.renderer.enabled = false;
			}
            yield return new WaitForSeconds(0.2f);
        }
    }

	/// <summary>
	/// Axis-aligned overlap test: the boxes are apart when, on any axis, the distance between
	/// centers exceeds the sum of the half sizes. For example, centers 0 and 3 on x with extents 1
	/// and 1.5 give 3 &gt; 2.5, so the tile is outside.
	/// </summary>
	bool insideCullingVolume() {
		Bounds tileBounds = gameObject.renderer.bounds;
		if (Mathf.Abs(tileBounds.center.x-cullingVolumeBounds.center.x) > (tileBounds.extents.x+cullingVolumeBounds.extents.x)) {
			return false;
		}
		if (Mathf.Abs(tileBounds.center.y-cullingVolumeBounds.center.y) > (tileBounds.extents.y+cullingVolumeBounds.extents.y)) {
			return false;
		}
		if (Mathf.Abs(tileBounds.center.z-cullingVolumeBounds.center.z) > (tileBounds.extents.z+cullingVolumeBounds.extents.z)) {
			return false;
		}
		return true;
	}

	public bool hasResource() {
		if (gameObject.renderer.material.mainTexture == null) {
			return false;
		}
		return true;
	}

	void loadMyTexture() {
		Texture newTexture = (Texture)Resources.Load(resourcePath);
		if (newTexture == null) {
			print ("cannot find "+resourcePath+" it is probably off the edge of the image::"+gameObject.name);
			gameObject.renderer.material.mainTexture = null;
			gameObject.active = false;
		} else {
			// Clamp keeps edge samples from wrapping to the far side of the tile image.
			newTexture.wrapMode = TextureWrapMode.Clamp;
			gameObject.renderer.material.mainTexture = newTexture;
			gameObject.renderer.enabled = true;
		}
	}

}
