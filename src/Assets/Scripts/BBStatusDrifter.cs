using System.Collections;
using UnityEngine;

// This class makes a sprite 'status icon' that animates in a way that draws attention to the sprite.
// First it "pops" into existence using a two part scale animation.
//
// It can then drift away and fade.
// It will fade for the time indicated in the fadeTime float.
public class BBStatusDrifter : MonoBehaviour
{
    public Vector3 startingPosition;
    public Vector3 startingScale;
    public Vector3 driftVector;

    public float waitTime;
    public float driftTime;
    public float fadeTime;

    public float animFPS = 15f;

    private bool didStart = false;


    /// <summary>
    /// Runs once, on first use. The rest position and scale saved here are where every later pop
    /// and drift starts and where finishFade returns.
    /// </summary>
    void setup()
    {
        startingPosition = transform.localPosition;
        startingScale = transform.localScale;
        gameObject.SetActiveRecursively(false);
        didStart = true;
    }
    
    // this call makes the status icon pop in, and drift off until it's out of view
    public void popAndDrift()
    {
        if (!didStart)
        {
            setup();
        }
        
        
        gameObject.SetActiveRecursively(true);
        StartCoroutine(boingPop(0.15f,0.05f,true));
    }

    public void pop()
    {
        if (!didStart)
        {
            setup();
        }

        gameObject.SetActiveRecursively(true);
        StartCoroutine(boingPop(0.15f,0.05f,false));
    }

    // this function, and the one subsequent are the chained sequence that create the animations
    // the popping the drifting and the fading.
    IEnumerator boingPop(float duration1, float duration2, bool doDrift)
    {
        float fStartTime = Time.time;
        float fLerpLength = duration1;
        float fCurrLerp = (Time.time - fStartTime) / fLerpLength;

        // Scale goes from 10% up to 120%, then settles back to 100%.
        Vector3 smallScale = startingScale * 0.1f;
        Vector3 extraBigScale = startingScale * 1.2f;

        while (fCurrLerp <= 1)
        {
            // The last step can push t slightly past 1. Vector3.Lerp clamps t, so the scale still
            // ends exactly at the target.
            fCurrLerp = (Time.time - fStartTime) / fLerpLength;
            transform.localScale = Vector3.Lerp(smallScale, extraBigScale, fCurrLerp);
            // Steps run at animFPS, not every frame. At 15 each step is about 0.067 s, so the 0.05
            // s settle takes about one step.
            yield return new WaitForSeconds(1f / animFPS);
        }

        fStartTime = Time.time;
        fLerpLength = duration2;
        fCurrLerp = (Time.time - fStartTime) / fLerpLength;

        while (fCurrLerp <= 1)
        {
            fCurrLerp = (Time.time - fStartTime) / fLerpLength;
            transform.localScale = Vector3.Lerp(extraBigScale, startingScale, fCurrLerp);
            yield return new WaitForSeconds(1f / animFPS);
        }

        yield return new WaitForSeconds(waitTime);

        if (doDrift)
        {
            // The drift lasts driftTime + fadeTime and the fade starts after driftTime, so both
            // end together. Example: driftTime 1, fadeTime 0.5 drifts for 1.5 s and fades from 1 s
            // to 1.5 s.
            StartCoroutine(drift(driftTime + fadeTime));
            StartCoroutine(doFade(driftTime, fadeTime));
        }
    }


    IEnumerator drift(float duration)
    {
        float fStartTime = Time.time;
        float fLerpLength = duration;
        float fCurrLerp = (Time.time - fStartTime) / fLerpLength;

        transform.localPosition = startingPosition;
        Vector3 endPos = startingPosition + driftVector;

        while (fCurrLerp <= 1)
        {
            fCurrLerp = (Time.time - fStartTime) / fLerpLength;
            transform.localPosition = Vector3.Lerp(startingPosition, endPos, fCurrLerp);
            yield return new WaitForSeconds(1f / animFPS);
        }
    }

    /// <summary>
    /// This waitTime is the parameter and hides the field of the same name.
    /// </summary>
    IEnumerator doFade(float waitTime, float duration)
    {
        yield return new WaitForSeconds(waitTime);
        float fStartTime = Time.time;
        float fLerpLength = duration;
        float fCurrLerp = (Time.time - fStartTime) / fLerpLength;

        while (fCurrLerp <= 1)
        {
            fCurrLerp = (Time.time - fStartTime) / fLerpLength;

            // Only direct children fade, and each one must have a renderer.
            foreach (Transform child in transform)
            {
                Color matColor = child.gameObject.renderer.material.color;
                matColor.a = Mathf.Lerp(1f, 0f, fCurrLerp);
                child.gameObject.renderer.material.color = matColor;
            }

            yield return new WaitForSeconds(1f / animFPS);
        }

        finishFade();
    }

    /// <summary>
    /// Public so the icon can be dismissed early. It calls setup first so the rest position is
    /// known.
    /// </summary>
    public void finishFade()
    {
        if (!didStart)
        {
            setup();
        }

        print("DONE!");
        transform.localPosition = startingPosition;
        gameObject.SetActiveRecursively(false);
    }
}
