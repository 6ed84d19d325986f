/*
 * Parses one atlas entry, written as comma-separated key=value text, into the entry's rectangle,
 * size and cell offset. From these it builds a unit quad mesh of four vertices, four UVs and two
 * triangles, whose UVs cover that rectangle in the atlas texture. The starting corners are saved
 * so that cropSprite can always rebuild from them. Drawing, colour changes and removal are passed
 * to the BBSpriteHandler, using the sprite id that addToScene returned.
 */
using UnityEngine;
using System;

public class BBSprite {

    public string          textureKey;
    public BBSpriteHandler handler;
    public Vector2         offset;
    public Vector2         scale;
    public float           width;
    public float           height;
    public float           xLoc;
    public float           yLoc;
    public float           pixelsPerUnit;
    public float           scaleFactor = 1.0f;
    public Vector3[]       vertices;
    public int[]           triIndices;
    public Vector2[]       uvCoords;
    public bool            useOffset;
    public bool            flipOffsetY;
    public Vector3         cellOffset = Vector3.zero;

    string                 unparsedData;

    private bool flopVerts;

    public BBSprite(string rawData, bool flopVertexOrder) {
        flopVerts = flopVertexOrder;
        unparsedData = rawData;
        // Each piece is split again on '='. Keys not listed below are ignored, and a repeated key
        // overwrites the earlier value.
        string[] pairs = rawData.Split(","[0]);
        if (pairs.Length == 0) return;
        float atlasHeight = 0, atlasWidth = 0;
        for (int i = 0; i < pairs.Length; ++i) {
            string[] pair = pairs[i].Split("="[0]);

            if (pair[0] == "name") textureKey = pair[1];
            if (pair[0] == "atlasWidth") atlasWidth = float.Parse(pair[1]);
            if (pair[0] == "atlasHeight") atlasHeight = float.Parse(pair[1]);
            if (pair[0] == "width") width = float.Parse(pair[1]);
            if (pair[0] == "height") height = float.Parse(pair[1]);
            if (pair[0] == "xLocation") xLoc = float.Parse(pair[1]);
            if (pair[0] == "yLocation") yLoc = float.Parse(pair[1]);
            if (pair[0] == "xOffset") cellOffset.x = float.Parse(pair[1]);
            if (pair[0] == "yOffset") cellOffset.y = float.Parse(pair[1]);
        }

        cellOffset.x *= -1;
        cellOffset.y *= -1;

        // Atlas y is counted from the top and UV y from the bottom. With atlasHeight 512,
        // yLocation 0 and height 64, flipY = 1 - 0 - 0.125 = 0.875, so offset.y is 0.875 and
        // scale.y is 0.125.
        float flipY = yLoc / atlasHeight;
        flipY = 1 - flipY - height / atlasHeight;

        offset = new Vector2(xLoc / atlasWidth, flipY);
        scale =  new Vector2(width / atlasWidth, height / atlasHeight);

        // These are the corner UVs of the same rectangle: y1 is its top edge and y2 its bottom
        // edge, so the example above gives y1 = 1 and y2 = 0.875.
        float x1 =                xLoc         /   atlasWidth;
        float y1 =          1 - (yLoc)         /  atlasHeight;
        float x2 =               (xLoc+width)  / atlasWidth;
        float y2 =          1 - (yLoc + height) / atlasHeight;
        
        
        
        vertices = new Vector3[4];
        uvCoords = new Vector2[4];
        triIndices = new int[6];
        // The quad is one unit square centred on the origin; its on-screen size comes from the
        // transform scale that the controllers set.
        float w = .5f;
        float h = .5f;
        // Both orders put the bottom-left corner at index 0 and the top-right at index 3, with
        // matching UVs, so the image is the same. Flopping swaps indices 1 and 2, which reverses
        // the winding of the triangles below and so decides which side counts as the front face.
        if (flopVertexOrder) {
            vertices[0] = new Vector3(-w, -h, 0);
            vertices[2] = new Vector3( w, -h, 0);
            vertices[1] = new Vector3(-w, h, 0);
            vertices[3] = new Vector3(w, h, 0);

            uvCoords[0] = new Vector2(x1, y2);
            uvCoords[2] = new Vector2(x2, y2);
            uvCoords[1] = new Vector2(x1, y1);
            uvCoords[3] = new Vector2(x2, y1);

        }
        else {
            uvCoords[0] = new Vector2(x1, y2);
            uvCoords[1] = new Vector2(x2, y2);
            uvCoords[2] = new Vector2(x1, y1);
            uvCoords[3] = new Vector2(x2, y1);
            
            vertices[0] = new Vector3(-w, -h, 0);
            vertices[1] = new Vector3( w, -h, 0);
            vertices[2] = new Vector3(-w, h, 0);
            vertices[3] = new Vector3(w, h, 0);
        }

        // These are taken from indices 0 and 3 because those corners are the same in both orders.
        UVMaxX_original = uvCoords[3].x;
        UVMaxY_original = uvCoords[3].y;
        UVMinX_original = uvCoords[0].x;
        UVMinY_original = uvCoords[0].y;
        vertMaxX_original = vertices[3].x;
        vertMaxY_original = vertices[3].y;
        vertMinX_original = vertices[0].x;
        vertMinY_original = vertices[0].y;
        
        // The two triangles, 0-2-1 and 1-2-3, share the edge between vertices 1 and 2.
        triIndices[0] = 0;
        triIndices[1] = 2;
        triIndices[2] = 1;
        triIndices[3] = 1;
        triIndices[4] = 2;
        triIndices[5] = 3;

    }

    /// <summary>
    /// Copies by reparsing the raw text, so the copy gets its own arrays. Only pixelsPerUnit and
    /// handler are carried over; later changes such as a scaled cellOffset, the offset flags or
    /// flipped UVs are not.
    /// </summary>
    public static BBSprite spriteWithSprite(BBSprite source) {
        BBSprite spr = new BBSprite(source.unparsedData, source.flopVerts);
        spr.pixelsPerUnit = source.pixelsPerUnit;
        spr.handler = source.handler;
        return spr;
    }

    float UVMaxX_original;
    float UVMaxY_original;
    float UVMinX_original;
    float UVMinY_original;
    float vertMaxX_original;
    float vertMaxY_original;
    float vertMinX_original;
    float vertMinY_original;

    /// <summary>
    /// Starts from the saved corners on every call, so crops don't compound, and any earlier flip
    /// or skew in the arrays is replaced. eastPercent scales the width from the left edge. For
    /// example, with eastPercent 0.5, UV x running from 0.25 to 0.75 becomes 0.25 to 0.5, and
    /// vertex x running from -0.5 to 0.5 becomes -0.5 to 0.
    /// </summary>
    public void cropSprite (float northPercent, float eastPercent, float southPercent, float westPercent) {
        float UVMaxX = UVMaxX_original;
        float UVMaxY = UVMaxY_original;
        float UVMinX = UVMinX_original;
        float UVMinY = UVMinY_original;
        float vertMaxX = vertMaxX_original;
        float vertMaxY = vertMaxY_original; 
        float vertMinX = vertMinX_original;
        float vertMinY = vertMinY_original;

        float RangeUV = UVMaxX - UVMinX;
        RangeUV *= eastPercent;
        UVMaxX = UVMinX + RangeUV;

        RangeUV = vertMaxX - vertMinX;
        RangeUV *= eastPercent;
        vertMaxX = vertMinX + RangeUV;

        
        if (flopVerts) {
            vertices[0] = new Vector3(vertMinX, vertMinY, 0);
            vertices[2] = new Vector3(vertMaxX, vertMinY, 0);
            vertices[1] = new Vector3(vertMinX, vertMaxY, 0);
            vertices[3] = new Vector3(vertMaxX, vertMaxY, 0);
            
            uvCoords[0] = new Vector2(UVMinX, UVMinY);
            uvCoords[2] = new Vector2(UVMaxX, UVMinY);
            uvCoords[1] = new Vector2(UVMinX, UVMaxY);
            uvCoords[3] = new Vector2(UVMaxX, UVMaxY);
        }
        else {
            uvCoords[0] = new Vector2(UVMinX, UVMinY);
            uvCoords[1] = new Vector2(UVMaxX, UVMinY);
            uvCoords[2] = new Vector2(UVMinX, UVMaxY);
            uvCoords[3] = new Vector2(UVMaxX, UVMaxY);
            
            vertices[0] = new Vector3(vertMinX, vertMinY, 0);
            vertices[1] = new Vector3(vertMaxX, vertMinY, 0);
            vertices[2] = new Vector3(vertMinX, vertMaxY, 0);
            vertices[3] = new Vector3(vertMaxX, vertMaxY, 0);
        }

    }

    /// <summary>
    /// In the default vertex order, indices 0 and 1 are the bottom corners and 2 and 3 the top
    /// ones, so swapping within each pair mirrors the image left to right. Calling this twice
    /// restores the original.
    /// </summary>
    public void flipHorizontal() {
        Vector2 temp = uvCoords[0];
        uvCoords[0] = uvCoords[1];
        uvCoords[1] = temp;
        temp = uvCoords[2];
        uvCoords[2] = uvCoords[3];
        uvCoords[3] = temp;
    }

    /// <summary>
    /// Returns the handler's id for this drawing. Callers keep the id and pass it to update,
    /// updateColor and removeFromScene.
    /// </summary>
    public int addToScene(Transform aTransform, int depth, Color color) {
        return handler.addSprite(this, aTransform, depth, color);
    }

    public void removeFromScene(int spriteID) {
        handler.deleteSprite(spriteID);
    }

    public void update(Transform aTransform, int spriteID, bool hidden) {
        handler.updateSprite(this, aTransform, spriteID, hidden);
    }

    public void updateColor(int spriteID, Color color) {
        handler.updateSpriteColor(this, spriteID, color);
    }

    public void apply(GameObject obj, bool flip) {
        apply(obj, flip, 1.0f);
    }

    public void apply(GameObject obj, bool flip, float scaleFactor) {
    }
}
