/*
 * Builds three frame sets (forward, reverse and neutral) from atlas keys and shows one of them
 * according to the sign of direction: negative selects reverse, positive selects forward, and zero
 * selects neutral. Start loads all three sets, registers the first neutral frame with the sprite
 * handler to get spriteID, and then draws it. updateFrame draws the current frame and then
 * advances the counter. It wraps or holds on the last frame depending on loops. updateMe redraws
 * the current frame without advancing. Every draw sets the transform's scale to the frame's width
 * and height, with x negated when flipHoriz is set.
 */
using UnityEngine;

public class BBDirectionalSpriteAnimation : BBSpriteController {

    protected BBSprite[] forwardSprites;
    protected BBSprite[] reverseSprites;
    protected BBSprite[] neutralSprites;
    protected BBSprite[] currentSprites;

    protected int currentFrame;
    protected bool animating;

    public int direction;

    public string forwardPrefix;
    public int forwardFrameCount;
    public string reversePrefix;
    public int reverseFrameCount;
    public string neutralPrefix;
    public int neutralFrameCount;

    public bool loops = true;

    void Start() {
        myTransform = gameObject.transform;
        spriteColor = Color.white;

        forwardSprites = new BBSprite[forwardFrameCount];
        reverseSprites = new BBSprite[reverseFrameCount];
        neutralSprites = new BBSprite[neutralFrameCount];

        setSprites(forwardFrameCount, forwardSprites, forwardPrefix);
        setSprites(reverseFrameCount, reverseSprites, reversePrefix);
        setSprites(neutralFrameCount, neutralSprites, neutralPrefix);

        // Needs neutralFrameCount of at least one. Only this addToScene call creates an id, and
        // every later frame from any set is drawn into that same id.
        spriteID = neutralSprites[0].addToScene(myTransform, drawLayer, spriteColor);
        currentSprites = neutralSprites;
        
        // Ends Start in the neutral state even if direction was set to a nonzero value beforehand.
        // If direction is already 0, the call returns early and currentSprites stays neutral from
        // the line above.
        setDirection(0);

        updateMe();
    }

    public void setDirection(int dir) {
        // currentFrame is kept across a switch. If the new set is shorter, the next draw wraps or
        // clamps it.
        if (direction == dir) return;
        direction = dir;
        if (direction < 0) currentSprites = reverseSprites;
        else if (direction > 0) currentSprites = forwardSprites;
        else currentSprites = neutralSprites;
    }

    /// <summary>
    /// Frame numbers start at 1 and get a leading zero below 10. For example, prefix "run" with
    /// count 11 gives "run01" through "run09", then "run10" and "run11", stored from index 0.
    /// </summary>
    void setSprites(int count, BBSprite[] spriteArray, string prefix) {
        for (int i = 1; i <= count; ++i) {
            string atlasKey;
            if (i < 10) {
                atlasKey = prefix + "0" + i;
            }
            else {
                atlasKey = prefix + i;
            }
            spriteArray[i - 1] = BBAtlasParser.instance.spriteWithKey(atlasKey);
            spriteArray[i - 1].useOffset = usesOffset;
        }
    }

    public override void updateMe() {
        if (currentSprites == null) return;
        if (currentFrame >= currentSprites.Length) currentFrame = 0;
        if (flipHoriz) transform.localScale = new Vector3(-currentSprites[currentFrame].width,  currentSprites[currentFrame].height, 1);
        else transform.localScale = new Vector3(currentSprites[currentFrame].width,  currentSprites[currentFrame].height, 1);
        currentSprites[currentFrame].update(myTransform, spriteID, hidden);
    }

    public override void updateFrame() {
        if (currentSprites == null)  {
            print ("null sprites " + gameObject.name + " " + neutralSprites.Length);
            return;
        }
        if (loops) {
            if (currentFrame >= currentSprites.Length) currentFrame = 0;
        }
        else {
            // Without looping, the counter is pulled back to the last frame on every call, so the
            // animation rests there.
            if (currentFrame >= currentSprites.Length) currentFrame = currentSprites.Length - 1;
        }
        
        if (flipHoriz) transform.localScale = new Vector3(-currentSprites[currentFrame].width,  currentSprites[currentFrame].height, 1);
        else transform.localScale = new Vector3(currentSprites[currentFrame].width,  currentSprites[currentFrame].height, 1);
        currentSprites[currentFrame].update(myTransform, spriteID, hidden);
        currentFrame++;
    }
}
