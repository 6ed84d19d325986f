/*
 * Replaces the base setAtlasKey: it looks up the sprite, registers it only when spriteID is still
 * negative, and draws it, without deleting, resizing, skewing or offsetting.
 */
using UnityEngine;

public class BBScaledSprite : BBSpriteController {

    public override void setAtlasKey(string key) {
        myTransform = gameObject.transform;
        spriteColor = Color.white;
        atlasKey = key;
        sprite = BBAtlasParser.instance.spriteWithKey(atlasKey);
        if (sprite == null) {
            print ("control null sprite " + key);
            return;
        }
        if (spriteID < 0) spriteID = sprite.addToScene(myTransform, drawLayer, spriteColor);
        sprite.update(myTransform, spriteID, hidden);
    }
}
