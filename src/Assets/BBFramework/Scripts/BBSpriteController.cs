/*
 * Shows one atlas sprite through its handler. setAtlasKey looks up the sprite by key, removes any
 * earlier registration, applies skew, offset flags, size and flip, and stores the id that
 * addToScene returns; the drawing, hiding, colour and fade calls all reuse that id. The sprite
 * mesh is a unit quad, so the on-screen size lives in the transform's localScale as pixel size
 * times scaleFactor. Awake performs the first load, dynamic controllers redraw on a timer, and the
 * fade coroutines lerp the colour's alpha.
 */
using UnityEngine;
using System.Collections;

public class BBSpriteController : MonoBehaviour {

    public string      atlasKey;
    /// <summary>
    /// A value of -1 means the sprite is not registered with a handler; setAtlasKey and
    /// deleteSprite test for a negative value.
    /// </summary>
    public int         spriteID = -1;
    public float       scaleFactor = 1;

    /// <summary>
    /// A size of 0 means the next setAtlasKey takes the sprite's own size. A nonzero size survives
    /// key changes, so resetPixelSize is needed before switching to a sprite of a different size.
    /// </summary>
    public float       pixelWidth;
    public float       pixelHeight;
    public bool        dynamic;

    public int         drawLayer;
    public Color       spriteColor = Color.white;
    public BBSprite    sprite;
    public bool        hidden;
    public bool        flipHoriz;
    public bool        usesOffset;
    public bool        flipOffsetY;
    private BoxCollider boxCollider;
    public float       skewAmount = 0;
    
    public float       fadeInTime = 1.35f;
    public float       updateTime = .35f;

    private int savedLayer;
    string showingTag;

    protected Transform myTransform;

    /// <summary>
    /// Draws an editor box of pixel size times scaleFactor, or 10 by 10 when the size is still 0,
    /// plus an inner wire box 5 units smaller.
    /// </summary>
    void OnDrawGizmos() {

        Gizmos.color = new Color(0, 1, 0, 0.25f);
        Vector3 wireBoxSize = new Vector3(10, 10, 1);
        if (pixelHeight != 0) wireBoxSize.y = pixelHeight * scaleFactor;
        if (pixelWidth != 0) wireBoxSize.x = pixelWidth * scaleFactor;
        Gizmos.DrawCube(transform.position, wireBoxSize);

        Gizmos.color = new Color(0, 0, 1, 0.25f);
        Gizmos.DrawWireCube(transform.position, wireBoxSize);
        
        wireBoxSize.x -= 5;
        wireBoxSize.y -= 5;
        Gizmos.DrawWireCube(transform.position, wireBoxSize);
        
    }

    public void setScaleFactor(float newScale) {
        scaleFactor = newScale;
        setAtlasKey(atlasKey);
    }

    /// <summary>
    /// This multiplies in place, so repeated calls on the same BBSprite compound: a scale of 2
    /// applied twice gives 4.
    /// </summary>
    public void scaleOffset(float scale) {
        sprite.cellOffset *= scale;
    }

    public void resetPixelSize() {
        pixelHeight = 0;
        pixelWidth = 0;
    }

    public void delayedSetAtlasKey() {
        setAtlasKey(atlasKey);
    }

    /// <summary>
    /// A null or empty key leaves the current sprite untouched. If BBConfigManager has no instance
    /// yet, the stored key is retried every 0.1 s until it does, and spriteID is already -1 by
    /// then.
    /// </summary>
    public virtual void setAtlasKey(string key) {
        if (key == null) return;
        if (key.Length == 0) return;
        if (spriteID >= 0) {
            if (sprite != null) sprite.handler.deleteSprite(spriteID);
            spriteID = -1;
        }
        myTransform = gameObject.transform;
        atlasKey = key;
        if (BBConfigManager.instance == null) {
            Invoke("delayedSetAtlasKey", 0.1f);
            return;
        }
        // On failure sprite stays null and spriteID stays -1, so later draws are skipped.
        sprite = BBAtlasParser.instance.spriteWithKey(atlasKey);
        if (sprite == null) {
            BBSystemHelper.log ("control null sprite " + key);
            return;
        }

        // Moves vertices 2 and 3, which are the top corners in the default order, left by
        // skewAmount quad units. For example, 0.2 moves the top edge from -0.5..0.5 to -0.7..0.3.
        // Values of zero or below do nothing.
        if (skewAmount > 0) {
            Vector3 vert = sprite.vertices[2];
            vert.x -= skewAmount;
            sprite.vertices[2] = vert;
            
            vert = sprite.vertices[3];
            vert.x -= skewAmount;
            sprite.vertices[3] = vert;
        }
        sprite.useOffset = usesOffset;
        sprite.flipOffsetY = flipOffsetY;
        if (pixelHeight == 0) pixelHeight = sprite.height;
        if (pixelWidth == 0) pixelWidth = sprite.width;
        // A 64 by 32 sprite with scaleFactor 0.5 gives a localScale of (32, 16, 1).
        myTransform.localScale = new Vector3(pixelWidth*scaleFactor, pixelHeight*scaleFactor, 1);
        if (flipHoriz) sprite.flipHorizontal();
        if (spriteID < 0) spriteID = sprite.addToScene(myTransform, drawLayer, spriteColor);
        scaleOffset(scaleFactor);
        updateMe();
    }

    public virtual void updateMe() {
        if (sprite != null) sprite.update(myTransform, spriteID, hidden);
        // BoxCollider.center is in scaled local space, so the offset is divided by localScale. For
        // example, an x offset of 10 with a scale x of 32 gives a center x of 0.3125.
        if (usesOffset) {
            if (boxCollider != null) {
                Vector3 bcenter = sprite.cellOffset;
                bcenter.x /= myTransform.localScale.x;
                bcenter.y /= myTransform.localScale.y;
                bcenter.z /= myTransform.localScale.z;
                boxCollider.center = bcenter;
            }
        }
    }

    /// <summary>
    /// Here this only redraws; subclasses advance frames.
    /// </summary>
    public virtual void updateFrame() {
        if (sprite != null)
            sprite.update(myTransform, spriteID, hidden);
    }

    /// <summary>
    /// Saves the tag and layer for show and turns off the object's own renderer, since the handler
    /// does the drawing. hidden is cleared before hide because hide returns early when the flag is
    /// already set.
    /// </summary>
    void Awake() {
        showingTag = this.tag;
        savedLayer = this.gameObject.layer;
        if (this.renderer != null) this.renderer.enabled = false;
        boxCollider = (BoxCollider)gameObject.GetComponent(typeof(BoxCollider));
        if (boxCollider != null)
            boxCollider.isTrigger = true;
        myTransform = gameObject.transform;
        setAtlasKey(atlasKey);
        if (dynamic) StartCoroutine(autoUpdate());
        if (hidden) {
            hidden = false;
            hide();
        }
    }

    public virtual void hide() {
        if (hidden) return;
        showingTag = this.tag;
        this.tag = "Hidden";
        // Layer 2 is Unity's built-in Ignore Raycast layer. The tag and layer change even when
        // there is no sprite to redraw.
        this.gameObject.layer = 2;
        hidden = true;
        if (sprite == null) return;
        sprite.update(myTransform, spriteID, hidden);
    }

    public virtual void show() {
        if (!hidden) return;
        hidden = false;
        this.tag = showingTag;
        gameObject.layer = savedLayer;
        if (sprite == null) return;
        sprite.update(myTransform, spriteID, hidden);
    }

    /// <summary>
    /// Redraws every updateTime seconds for as long as the coroutine runs.
    /// </summary>
    IEnumerator autoUpdate() {
        while (true) {
            if (sprite != null) sprite.update(myTransform, spriteID, hidden);
            yield return new WaitForSeconds(updateTime);
        }
    }

    /// <summary>
    /// Does nothing, not even destroy the object, when no sprite is registered.
    /// </summary>
    public virtual void deleteSprite() {
        if (spriteID < 0) return;
        sprite.handler.deleteSprite(spriteID);
        spriteID = -1;
        if (gameObject != null) Destroy(gameObject);
    }

    public void fadeOutSprite() {
        StartCoroutine (fadeOutCoroutine());
    }
    
    public void fadeInSprite() {
        if (atlasKey == null) Awake();
        StartCoroutine (fadeInCoroutine());
    }

    public Vector3 spriteCellOffset() {
        return sprite.cellOffset;
    }

    //Fades the rendered object in, you probably want to put this in a yield return StartCoroutine()-thingy if you want
    //other stuff to happen after the fading is complete.
    IEnumerator fadeInCoroutine()
    {
        //timestamp when the lerp started
        float fStartTime = Time.time;
        float fLerpLength = fadeInTime;
        //current progress of the lerp
        float fCurrLerp = (Time.time - fStartTime) / fLerpLength;
        // Alpha is set to 0 before show so the sprite does not appear at full opacity. Mathf.Lerp
        // clamps, so the last pass, with progress above 1, leaves alpha at exactly 1. For example,
        // with fadeInTime 1.35, alpha is 0.5 at about 0.675 s.
        spriteColor.a = 0;
        sprite.updateColor(spriteID, spriteColor);
        show();
        while (fCurrLerp <= 1)
        {
            fCurrLerp = (Time.time - fStartTime) / fLerpLength;
            spriteColor.a = Mathf.Lerp (0, 1, fCurrLerp);
            sprite.updateColor(spriteID, spriteColor);
            yield return new WaitForSeconds(0.05f);
        }
    }

    public void updateSpriteColor(Color aColor) {
        // Keeps the colour so that later fades reuse its RGB.
        spriteColor = aColor;
        sprite.updateColor(spriteID, aColor);
    }
    
    //Fades the rendered object out, won't delete it once it's done.
    IEnumerator fadeOutCoroutine()
    {
        //timestamp when the lerp started
        float fStartTime = Time.time;
        // Fade-out also uses fadeInTime. It ends at alpha 0 without hiding or deleting the sprite.
        float fLerpLength = fadeInTime;
        //current progress of the lerp
        float fCurrLerp = (Time.time - fStartTime) / fLerpLength;
        while (fCurrLerp <= 1)
        {
            fCurrLerp = (Time.time - fStartTime) / fLerpLength;
            spriteColor.a = Mathf.Lerp (1, 0, fCurrLerp);
            sprite.updateColor(spriteID, spriteColor);
            yield return new WaitForSeconds(0.05f);
        }
    }
}
