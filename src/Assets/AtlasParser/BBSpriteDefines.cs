/*
 * Holds the per-quad array sizes: four vertices and six triangle indices, which make two
 * triangles.
 */
using UnityEngine;

public class BBSpriteDefines {

		
		public const int QUAD_NUM_VERTEXES = 4;
	    public const int QUAD_NUM_TRIS = 6;

}
