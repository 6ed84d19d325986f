/*
 * Batches many sprite quads into the one mesh on this object. Each sprite gets an integer slot ID.
 * Slot N owns the vertices, normals, UVs and colors at 4N..4N+3 and the triangle indices at
 * 6N..6N+5, and the parallel arrays grow one quad at a time through embiggenArrays. addSprite,
 * updateSprite, updateSpriteColor and deleteSprite only edit these arrays and set meshDidChange.
 * LateUpdate then pushes the arrays to the mesh at most once per frame. sortSpriteDrawOrder copies
 * each slot's triangles into sortedTriIndices in ascending depth, and only that sorted array
 * reaches the mesh.
 */
using UnityEngine;
using System;
using System.Collections;

[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
public class BBSpriteHandler : MonoBehaviour {
	public string configKey;//where to get from a config, if any
	public TextAsset metaData;//a config that can store which tileseet to use
	
	public bool flopVertexes = false; 
	

	protected Vector3[] vertices;
	protected int[] triIndices;
	protected Vector2[] uvCoords; //uv1
	protected Vector2[] uvCoords2; //uv2
	protected Vector3[] normals;
	protected Color[] colors;
	
	/// <summary>
	/// Read after startup returns, so a subclass must set it in startup for uvCoords2 to be
	/// allocated and sent to the mesh.
	/// </summary>
	protected bool useUV2;
	/// <summary>
	/// Triangle indices reordered by depth; this array, not triIndices, is what LateUpdate assigns
	/// to the mesh.
	/// </summary>
	protected int[] sortedTriIndices;

	/// <summary>
	/// Dirty flag set by every edit and cleared in LateUpdate, so many edits in one frame cost a
	/// single mesh upload.
	/// </summary>
	protected bool meshDidChange;
	protected Mesh mesh;
	/// <summary>
	/// Next slot ID handed out when no cleared slot is free; it starts at 1 because Awake sizes the
	/// arrays for slot 0.
	/// </summary>
	protected int spriteCount;
	
	
	/// <summary>
	/// Queue of freed slot IDs that addSprite reuses before growing; seeded with 0 so the first
	/// sprite takes the slot the arrays already hold.
	/// </summary>
	protected ArrayList clearedSprites = new ArrayList();
	/// <summary>
	/// Maps slot ID to its BBSpriteDepth so a reused slot's old entry can be found and taken out of
	/// depthList.
	/// </summary>
	Hashtable depthMap = new Hashtable();
	/// <summary>
	/// One BBSpriteDepth per assigned slot, with deleted slots kept until reused; its sorted order
	/// decides the order of sortedTriIndices.
	/// </summary>
	protected ArrayList depthList = new ArrayList();
	protected SpriteControllerDrawLayerComparer drawOrderComparer = new SpriteControllerDrawLayerComparer();
	

	void Awake() {
		MeshFilter mf =(MeshFilter)GetComponent(typeof(MeshFilter));
		mesh = mf.mesh;
		// Arrays start with room for exactly one quad, slot 0.
		vertices = new Vector3[BBSpriteDefines.QUAD_NUM_VERTEXES];
		normals = new Vector3[BBSpriteDefines.QUAD_NUM_VERTEXES];
		uvCoords = new Vector2[BBSpriteDefines.QUAD_NUM_VERTEXES];
		colors = new Color[BBSpriteDefines.QUAD_NUM_VERTEXES];
		triIndices = new int[BBSpriteDefines.QUAD_NUM_TRIS];
		sortedTriIndices = new int[BBSpriteDefines.QUAD_NUM_TRIS];
		spriteCount = 1;
		clearedSprites.Add(0);//this is a precaution, actual indexes start at 1
		startup();
		
		// startup runs first so a subclass can switch useUV2 on before this check.
		if (useUV2) {
			uvCoords2 = new Vector2[BBSpriteDefines.QUAD_NUM_VERTEXES];
		}
	}

	/// <summary>
	/// Hook for subclasses, run from Awake after the arrays exist and before the useUV2 check.
	/// </summary>
	public virtual void startup() {
		//you must implement this in a subclass
	}
	
	
	
	void LateUpdate () {
		 if(!meshDidChange) return;
		 meshDidChange = false;
		
		// Clearing first lets a vertex array of a new length be assigned without the old triangles
		// pointing past its end; triangles are assigned last for the same reason.
		mesh.Clear();
		mesh.vertices = vertices;
		mesh.uv = uvCoords;
		
		if (useUV2) {
			mesh.uv2 = uvCoords2;
		}
		mesh.normals = normals;
		mesh.colors = colors;
		
		mesh.triangles = sortedTriIndices;
		
		

	}
	
	/// <summary>
	/// Collapses the slot's four vertices to the origin so its two triangles have no area and draw
	/// nothing; its triangles and depth entry stay until addSprite reuses the ID.
	/// </summary>
	public void deleteSprite(int spriteID) {
		
		//first we do it the dirty way, then we can try to do it right.
		int vertStart = spriteID * BBSpriteDefines.QUAD_NUM_VERTEXES;
		
		vertices[vertStart+0] = Vector3.zero;
		vertices[vertStart+1] = Vector3.zero;
		vertices[vertStart+2] = Vector3.zero;
		vertices[vertStart+3] = Vector3.zero;
		
		meshDidChange = true;
		clearedSprites.Add(spriteID);
		
		

	}
	


	/// <summary>
	/// Returns the slot ID the caller must pass to later update and delete calls. A freed ID is
	/// reused before the arrays grow. For example, the first call takes slot 0 from the seeded
	/// queue, and later calls with no freed slot grow by one quad and get 1, 2 and so on.
	/// </summary>
	public int addSprite(BBSprite aSprite, Transform controllerTransform, int depth, Color spriteColor) {
	
		
		int thisSpriteID;
        if (clearedSprites.Count < 1) {
			embiggenArrays(1);//we ran out of room - next time add fewer sprites to make an optimization
			thisSpriteID = spriteCount;
        	spriteCount++;
        	
        } else {
	        thisSpriteID = (int)clearedSprites[0];
	       
	        clearedSprites.RemoveAt(0);	
        	// A reused slot still has its old depth entry, which is removed so the slot appears
        	// once in the sort; for slot 0 on first use the lookup gives null and nothing is
        	// removed.
        	BBSpriteDepth scd = (BBSpriteDepth)depthMap[thisSpriteID];
        	depthList.Remove(scd);
        }
        
        
      	BBSpriteDepth bbd = new BBSpriteDepth(thisSpriteID, depth);
      	depthMap[thisSpriteID] = bbd;
      	depthList.Add(bbd);
        
        
        // For example, slot 3 writes vertices 12..15 and triangle entries 18..23.
        int vertStart = thisSpriteID * BBSpriteDefines.QUAD_NUM_VERTEXES;

		setVertexes(vertStart, aSprite, controllerTransform);
		
		normals[vertStart+0] = Vector3.forward;
		normals[vertStart+1] = Vector3.forward;
		normals[vertStart+2] = Vector3.forward;
		normals[vertStart+3] = Vector3.forward;
		uvCoords[vertStart+0] = aSprite.uvCoords[0];
		uvCoords[vertStart+1] = aSprite.uvCoords[1];
		uvCoords[vertStart+2] = aSprite.uvCoords[2];
		uvCoords[vertStart+3] = aSprite.uvCoords[3];
		
		colors[vertStart+0] = spriteColor;
		colors[vertStart+1] = spriteColor;
		colors[vertStart+2] = spriteColor;
		colors[vertStart+3] = spriteColor;
		
		int triStart = thisSpriteID * BBSpriteDefines.QUAD_NUM_TRIS;
		// The sprite's triangle indices are local to its quad (0..3), so adding vertStart points
		// them at this slot's vertices.
		triIndices[triStart+0] = aSprite.triIndices[0] + vertStart;
		triIndices[triStart+1] = aSprite.triIndices[1] + vertStart;
		triIndices[triStart+2] = aSprite.triIndices[2] + vertStart;
		triIndices[triStart+3] = aSprite.triIndices[3] + vertStart;
		triIndices[triStart+4] = aSprite.triIndices[4] + vertStart;
		triIndices[triStart+5] = aSprite.triIndices[5] + vertStart;
		
		
		// Re-sorting on each add keeps sortedTriIndices in step with the new slot's depth.
		sortSpriteDrawOrder();
		meshDidChange = true;
		return thisSpriteID;
		
		
	}

	/// <summary>
	/// Sorts depthList by ascending depth and lays each slot's six indices back to back, so lower
	/// depth values come earlier in the mesh's triangle list.
	/// </summary>
	public void sortSpriteDrawOrder() {
			
			depthList.Sort(drawOrderComparer);
			
			int j = 0;
		 	foreach (BBSpriteDepth bbd in depthList) {
		 			int triStart = bbd.spriteID  * BBSpriteDefines.QUAD_NUM_TRIS;
	        		
	        		sortedTriIndices[j+0] = triIndices[triStart+0];
					sortedTriIndices[j+1] = triIndices[triStart+1];
					sortedTriIndices[j+2] = triIndices[triStart+2];
					sortedTriIndices[j+3] = triIndices[triStart+3];
					sortedTriIndices[j+4] = triIndices[triStart+4];
					sortedTriIndices[j+5] = triIndices[triStart+5];
					
					j+= BBSpriteDefines.QUAD_NUM_TRIS;
            }
		
		
	}


	
	

	/// <summary>
	/// Writes the sprite's four world-space corners at vertIndex by passing its local vertices
	/// through controllerTransform. With useOffset, cellOffset is added after that. Its y is
	/// negated unless flipOffsetY is set, and its x is negated when the controller is mirrored on x
	/// (negative lossyScale.x). TransformDirection only rotates the offset, so it isn't scaled.
	/// </summary>
	public void setVertexes(int vertIndex, BBSprite sprite, Transform controllerTransform) {
		
		if (sprite.useOffset) {
			
			Vector3 modifiedOffest = sprite.cellOffset;
			if (!sprite.flipOffsetY) {
				modifiedOffest.y *= -1;
			}
			if (controllerTransform.lossyScale.x < 0) {
				modifiedOffest.x *= -1;
			}
			modifiedOffest = controllerTransform.TransformDirection(modifiedOffest);

			vertices[vertIndex + 0] = controllerTransform.TransformPoint(sprite.vertices[0])+modifiedOffest;
			vertices[vertIndex + 1] = controllerTransform.TransformPoint(sprite.vertices[1])+modifiedOffest;
			vertices[vertIndex + 2] = controllerTransform.TransformPoint(sprite.vertices[2])+modifiedOffest;
			vertices[vertIndex + 3] = controllerTransform.TransformPoint(sprite.vertices[3])+modifiedOffest;
		} else {
			vertices[vertIndex + 0] = controllerTransform.TransformPoint(sprite.vertices[0]);
			vertices[vertIndex + 1] = controllerTransform.TransformPoint(sprite.vertices[1]);
			vertices[vertIndex + 2] = controllerTransform.TransformPoint(sprite.vertices[2]);
			vertices[vertIndex + 3] = controllerTransform.TransformPoint(sprite.vertices[3]);
		}

	}
	
	/// <summary>
	/// Hidden collapses the quad to the origin instead of freeing it, so the ID stays owned; UVs
	/// are refreshed either way, and depth and triangles are left alone.
	/// </summary>
	public void updateSprite(BBSprite sprite, Transform controllerTransform, int spriteID, bool hidden) {
		int vertStart = spriteID * BBSpriteDefines.QUAD_NUM_VERTEXES;
		if (hidden == true) {


			vertices[vertStart + 0] = Vector3.zero;
			vertices[vertStart + 1] = Vector3.zero;
			vertices[vertStart + 2] = Vector3.zero;
			vertices[vertStart + 3] = Vector3.zero;
		} else {
			setVertexes(vertStart, sprite, controllerTransform);
		}
		uvCoords[vertStart + 0] = sprite.uvCoords[0];
		uvCoords[vertStart + 1] = sprite.uvCoords[1];
		uvCoords[vertStart + 2] = sprite.uvCoords[2];
		uvCoords[vertStart + 3] = sprite.uvCoords[3];
		meshDidChange = true;
	}
	/// <summary>
	/// Sets all four corner colors of the slot, giving the quad one flat tint.
	/// </summary>
	public void updateSpriteColor(BBSprite sprite, int spriteID, Color spriteColor) {
		int vertStart = spriteID * BBSpriteDefines.QUAD_NUM_VERTEXES;
		colors[vertStart + 0] = spriteColor;
		colors[vertStart + 1] = spriteColor;
		colors[vertStart + 2] = spriteColor;
		colors[vertStart + 3] = spriteColor;
		meshDidChange = true;
	}
	/// <summary>
	/// Grows every per-vertex array by 4*count and both triangle arrays by 6*count, copying the old
	/// contents to the front; new entries stay zero until a sprite is written there. For example,
	/// count 1 takes vertices from 8 to 12 entries and triangles from 12 to 18.
	/// </summary>
	public void embiggenArrays(int count) {
		
		Vector3[] oldVerts = vertices;
		
		vertices = new Vector3[vertices.Length + BBSpriteDefines.QUAD_NUM_VERTEXES*count];
		
        oldVerts.CopyTo(vertices,0);
		Vector3[] oldNorms = normals;
        normals = new Vector3[normals.Length + BBSpriteDefines.QUAD_NUM_VERTEXES*count];
        oldNorms.CopyTo(normals,0);

		Color[] oldColors = colors;
        colors = new Color[colors.Length + BBSpriteDefines.QUAD_NUM_VERTEXES*count];
        oldColors.CopyTo(colors,0);
		
		Vector2[] oldUVs = uvCoords;
        uvCoords = new Vector2[uvCoords.Length + BBSpriteDefines.QUAD_NUM_VERTEXES*count];
        oldUVs.CopyTo(uvCoords,0);
        
        if (useUV2) {
        	Vector2[] oldUV2s = uvCoords2;
       	    uvCoords2 = new Vector2[uvCoords2.Length + BBSpriteDefines.QUAD_NUM_VERTEXES*count];
        	oldUV2s.CopyTo(uvCoords2,0);
        }
		int[] oldTriIndexes = triIndices;
		triIndices = new int[triIndices.Length + BBSpriteDefines.QUAD_NUM_TRIS*count];
		oldTriIndexes.CopyTo(triIndices, 0);
		
		int[] oldSortedTriIndexes = sortedTriIndices;
		sortedTriIndices = new int[sortedTriIndices.Length + BBSpriteDefines.QUAD_NUM_TRIS*count];
		oldSortedTriIndexes.CopyTo(sortedTriIndices, 0);
		
		

	}
	
	
	


}

/// <summary>
/// Orders BBSpriteDepth entries by depth alone, returning 1, -1 or 0, so Sort puts smaller depths
/// first.
/// </summary>
public class SpriteControllerDrawLayerComparer : IComparer  {
    private static BBSpriteDepth s1;
    private static BBSpriteDepth s2;
    int IComparer.Compare(object a, object b) {
        s1 = (BBSpriteDepth)a;
        s2 = (BBSpriteDepth)b;
        
        if (s1.depth > s2.depth)
            return 1;
        
        if (s1.depth < s2.depth)
            return (-1);
        
        return (0);
    }
}


/// <summary>
/// Links a slot ID to the depth it was added with; one instance per slot sits in both depthMap and
/// depthList.
/// </summary>
public class BBSpriteDepth {
	public int depth;
	public int spriteID;
	
	public BBSpriteDepth(int sID, int d) {
		depth = d;
		spriteID = sID;
	}
	
}
