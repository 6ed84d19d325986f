/*
 * Shows a zoomable image as a pyramid of tile sets, all created at start. Set maxTilesetNumber is
 * one tile covering the whole unit square, and each lower set quarters the tile size, so set 0 has
 * the most and finest tiles. Every five fixed steps, periodicScaleCheck reads this object's x
 * scale. When the chosen set changes, changeScale tells every BBZoomTile which set to show and
 * destroys tiles that lost their texture.
 */
using UnityEngine;
using System.Collections;

public class BBZoomSimple : MonoBehaviour {

	public GameObject cullingVolume;
	public GameObject tilePrefab;
	public GameObject placeHolderTile;

	public float startScalePortrait = 3;
	public float startScaleLandscape = 5;

	public int maxTilesetNumber = 4;
	public float transitionScale = 1.5f;

	private float zDepth;

	private int currentTileSet = 4;//init to max

	private int counter = 5;

	private ArrayList allTiles = new ArrayList();
	private ArrayList cullTiles = new ArrayList();


	// Use this for initialization
	void Start () {
		// Read before the tiles are built, since addTilesForSet places every tile at this depth.
		zDepth = gameObject.transform.position.z;

		//setup our tilesets - we will use the higher resolutions only if the scale requires it.
		for (int i = 0; i <= maxTilesetNumber; i++) {
			addTilesForSet(i);
		}
		changeScale(maxTilesetNumber);

		placeHolderTile.active = false;//don't forget to disable it!

		if (Screen.width > Screen.height) {
			transform.localScale = new Vector3(startScaleLandscape, startScaleLandscape, 1);
		} else {
			transform.localScale = new Vector3(startScalePortrait, startScalePortrait, 1);
		}

		// Runs once now so the set fits the orientation-based scale chosen above, without waiting
		// for FixedUpdate.
		periodicScaleCheck();







	}

	void FixedUpdate() {
		counter--;
		if (counter <= 0) {
			periodicScaleCheck();
			counter = 5;
		}
	}



	/// <summary>
	/// Each halving of tile size doubles the scale threshold. For example, with transitionScale
	/// 1.5, max 4 and scale 5, the scale is not below 1.5, so the loop tests 3 (set 3), then 6 (set
	/// 2), and stops at set 2. A scale below 1.5 keeps the max set, and at 24 or more the loop runs
	/// out and set 0 is used.
	/// </summary>
	void periodicScaleCheck() {
		float testScale = transitionScale;
		int testTileSet = maxTilesetNumber;
		int destinationSet = -1;//keeping this -1 until we find something valid!!
		float currentScale = gameObject.transform.localScale.x;
		if (currentScale < testScale) {
			destinationSet = maxTilesetNumber;//set to max - whatever it was
		}
		while (destinationSet < 0 && testTileSet > 0) {//assuming we haven't found it then start iterating until we do
			testScale *= 2;
			testTileSet--;
			if (currentScale < testScale) {
				destinationSet = testTileSet;
			}
		}

		if (testTileSet != currentTileSet) {//cull non-visible images
			changeScale(testTileSet);
		}
	}

	/// <summary>
	/// Every tile is told the new set and hides unless it belongs to it. Tiles whose texture is
	/// null, which BBZoomTile sets when its resource failed to load, are gathered and removed.
	/// </summary>
	void changeScale(int destinationSet) {
		currentTileSet = destinationSet;
		foreach (BBZoomTile zoomTile in allTiles) {
			if (zoomTile.hasResource()) {
				zoomTile.showTexture(currentTileSet);
			} else {
				cullTiles.Add(zoomTile);
			}
		}
		if (cullTiles.Count > 0) {
			cullDeadTiles();
		}
	}
	
	/// <summary>
	/// Removal happens here rather than inside changeScale's loop, because allTiles can't be
	/// changed while it is being enumerated.
	/// </summary>
	void cullDeadTiles() {
		foreach (BBZoomTile childTile in cullTiles) {
			Destroy(childTile.gameObject);
			allTiles.Remove(childTile);
		}
		cullTiles.Clear();
		
	}

	/// <summary>
	/// Set maxTilesetNumber minus k gets scale 1/2^k and 4^k tiles, 2^k per side, filling a unit
	/// square around this object's position column by column. For example, with 2 per side and size
	/// 0.5, x starts at -0.75 and becomes -0.25 on the first tile. y starts at 0.25 and steps down
	/// to -0.25, and then the next column sits at x 0.25.
	/// </summary>
	void addTilesForSet(int tileSet) {
		float scale = 1;
		int tileCount = 1;
		for (int i = maxTilesetNumber; i > tileSet; i--) {
			scale/=2;
			tileCount*=4;
		}

		float zPos = zDepth;

		int index = 0;
		int tilesPerSide = (int)(1/scale);
		float size = 1f/tilesPerSide;

		float xStart = size*(tilesPerSide/-2f)-size/2;
		float yStart = size*(tilesPerSide/2f)-size/2;

		xStart+=transform.position.x;
		yStart+=transform.position.y;

		int colIndex = -1;
		int rowIndex = 0;

		for (index = 0; index < tileCount; index++) {
			if (index%tilesPerSide == 0) {
				yStart = size*(tilesPerSide/2f)-size/2;
				yStart+=transform.position.y;

				xStart+=size;
				rowIndex = 0;
				colIndex++;
			}


			Vector3 tilePos = new Vector3(xStart, yStart,zPos);
			GameObject tile = (GameObject)Instantiate(tilePrefab);
			tile.name = "set_"+tileSet+" "+index+"_"+colIndex+"_"+rowIndex;
			tile.transform.localScale = new Vector3(scale, -scale, .1f);
			tile.transform.position = tilePos;
			tile.transform.parent = gameObject.transform;
			BBZoomTile zoomTile = (BBZoomTile)tile.AddComponent(typeof(BBZoomTile));
			// The resource name is the configured base path plus set, column and row, so each tile
			// loads its own image.
			zoomTile.resourcePath = ""+BBConfigManager.instance.stringForKey("tiledMapPath")+"_"+tileSet+"_"+colIndex+"_"+rowIndex;
			zoomTile.tileSet = tileSet;
			zoomTile.cullingVolumeBounds = cullingVolume.renderer.bounds;
			allTiles.Add(zoomTile);
			// Tiles start hidden; BBZoomTile enables them only for the active set.
			tile.renderer.enabled = false;

			yStart -= size;//down one

			rowIndex++;
			
		}
	}

	public int getTileCount() {
		return allTiles.Count;
	}
	/// <summary>
	/// Returns null and logs for an index outside allTiles.
	/// </summary>
	public GameObject getZoomTile(int index) {
		if (index < 0 || index >= allTiles.Count) {
			Debug.Log(index+" is an Invalid Zoom Tile Index!");
			return null;
		}

		return (allTiles[index] as BBZoomTile).gameObject;
	}


}
