/*
 * Receives touches through singleTouch, ignores any touch on another object, and turns the began,
 * ended and canceled phases into SendMessage calls on target. The method names can be set, and
 * target defaults to the button itself. Each phase is debounced on its own clock, and touch-up
 * also posts sound notifications.
 */
using UnityEngine;

public class BBSpriteButton : BBTouchable {

    public string touchMessageUp = "doTouchUp";
    public string touchMessageDown = "doTouchDown";
    public string touchMessageCancel = "doTouchCancel";
    public GameObject target;
    
    public bool playButtonSound = true;
        
    public bool playCheckboxSound;

    float debounceDelay = 0.35f;

    float lastTouchUpTime;
    float lastTouchDownTime;
    float lastTouchCancelTime;

    void Start() {
        if (gameObject.collider == null) print ("NO COLLIDER FOR BUTTON: " + name);

        if (movementObject == null) movementObject = gameObject;
        if (target == null) target = gameObject;

        // This overrides any tag set in the editor.
        gameObject.tag = "touchable";

    }

    public override void singleTouch(BBTouchEvent touch) {
        if (touch.touchedObject != gameObject) return;
        if (touch.phase == TouchPhase.Ended) {
            if (target != null) notifyTouchUp();
            return;
        }
        if (touch.phase == TouchPhase.Began) {
            if (target != null) notifyTouchDown();
            return;
        }
        if (touch.phase == TouchPhase.Canceled) {
            if (target != null) notifyTouchCancel();
            return;
        }
    }

    public void notifyTouchUp() {
        // For example, a touch-up at 2.00 s is sent, one at 2.20 s is dropped without moving the
        // timestamp, and one at 2.40 s is sent. Because the timestamp starts at 0, a touch-up in
        // the first 0.35 s after level load is dropped.
        if (Time.timeSinceLevelLoad - lastTouchUpTime < debounceDelay) return;
        lastTouchUpTime = Time.timeSinceLevelLoad;
        // With DontRequireReceiver, a target that lacks the method raises no error.
        target.SendMessage(touchMessageUp, SendMessageOptions.DontRequireReceiver);
        if (playButtonSound) BBNotificationServer.instance.postNotification("BBPlayActivate");
        if (playCheckboxSound) BBNotificationServer.instance.postNotification("BBPlayBoxCheck");
    }

    public void notifyTouchDown() {
        if (Time.timeSinceLevelLoad - lastTouchDownTime < debounceDelay) return;
        lastTouchDownTime = Time.timeSinceLevelLoad;
        target.SendMessage(touchMessageDown, SendMessageOptions.DontRequireReceiver);
    }

    public void notifyTouchCancel() {
        if (Time.timeSinceLevelLoad - lastTouchCancelTime < debounceDelay) return;
        lastTouchCancelTime = Time.timeSinceLevelLoad;
        target.SendMessage(touchMessageCancel, SendMessageOptions.DontRequireReceiver);
    }
}
