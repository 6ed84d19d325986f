/*
 * Plays a frame animation on the linked BBSpriteController when a doTouchUp message arrives, such
 * as the one BBSpriteButton sends by default. Frame 0 is the resting frame, drawn at
 * staticFrameScale, and every other frame uses movingFrameScale.
 */
using UnityEngine;
using System.Collections;

public class BBMenuButtonAnimation :MonoBehaviour {
    
    public BBSpriteController sprite;
    public string atlasKeyPrefix;
    public int startFrame;
    public int endFrame = 10;

    public bool loop;
    public bool backAndForth;

    public float staticFrameScale = 0.5f;
    public float movingFrameScale = 1f;
    public float animFPS = 10;

    public bool zeroPrefixLessThan10 = true;

    void Start() {
        setFrame(0);
    }

    void doTouchUp() {
        // StopCoroutine by name only stops coroutines that were started by name, so both calls use
        // the string. A new tap restarts the animation from startFrame.
        StopCoroutine ( "doAnimation" );
        StartCoroutine ( "doAnimation" );
    }

    IEnumerator doAnimation() {
        int frameIndex = startFrame;
        bool animate = true;
        int increment = 1;
        while (animate) {
            setFrame(frameIndex);
            yield return new WaitForSeconds(1.0f/animFPS);
            frameIndex =  frameIndex + increment;
            // With startFrame 1, endFrame 3, backAndForth set and loop unset, the frames run 1, 2,
            // 3, 3, 2, 1 and then stop. When the animation stops, the last frame stays on screen.
            if (frameIndex > endFrame) {
                if (backAndForth) {
                    increment = -1;
                    frameIndex = endFrame;
                }
                else if (loop) {
                    frameIndex = startFrame;
                }
                else {
                    animate = false;
                }
            }

            if (frameIndex < startFrame) {
                if (loop) {
                    increment = 1;
                    frameIndex = startFrame;
                }
                else {
                    animate = false;
                }
            }
            
        }
    }

    void setFrame(int index) {
        if (index == 0) sprite.scaleFactor = staticFrameScale;
        else sprite.scaleFactor = movingFrameScale;
        // Clears the stored size so that setAtlasKey takes the new frame's own pixel size.
        sprite.resetPixelSize();
        sprite.setAtlasKey(keyForIndex(index));
    }

    /// <summary>
    /// With the prefix "btn", index 5 gives "btn05" and index 12 gives "btn12". With
    /// zeroPrefixLessThan10 off, index 5 gives "btn5".
    /// </summary>
    string keyForIndex(int index) {
        if (zeroPrefixLessThan10) {
            if (index < 10) {
                return atlasKeyPrefix + "0" + index;
            }
        }
        return atlasKeyPrefix + index;
    }
}
