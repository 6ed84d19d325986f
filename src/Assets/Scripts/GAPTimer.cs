/*
 * Shows the elapsed run time and the GAPController's progress figures on a TextMesh. A coroutine
 * started in Start refreshes the text once a second and stops after the controller reports that it
 * is done.
 */
using UnityEngine;
using System.Collections;

public class GAPTimer : MonoBehaviour
{
    public GAPController theGap;
    public GameObject timer;
    /// <summary>
    /// Counts whole seconds, since it only ever grows by 1.
    /// </summary>
    float _timerValue;
    TextMesh _guiText;
    bool _stopped;
	
	// Use this for initialization
	void Start ()
    {
        _timerValue = 0;
		// Without a TextMesh on the timer object, the count keeps running but nothing is shown.
		_guiText = (TextMesh) timer.GetComponent(typeof(TextMesh));
        if (_guiText != null)
        {
            _guiText.text = getTimeString();
        }
        StartCoroutine(UpdateTimer());
    }
	
	IEnumerator UpdateTimer ()
    {

        while (!_stopped)
        {
            yield return new WaitForSeconds(1);
            _timerValue++;
            
            if(_guiText != null) {
                _guiText.text = getTimeString();
                _guiText.text += "\nCurrent End Count: " + theGap.getEndCount();
                // Divides by elapsed minutes, so 30 ends after 120 seconds show 15.
                _guiText.text += "\nEnds Found Per Min: " + ((float)theGap.getEndCount() / (_timerValue / 60.0f));
                _guiText.text += "\nFound Sections: " + theGap.getSectionFound() + "/" + theGap.visitedSections.Length +
                    " Links: " + theGap.getLinkFound() + "/" + theGap.getLinkTotal();
                _guiText.text += "\nDone Sections: " + theGap.getSectionDone();
                _guiText.text += "\nCurrent Character: " + theGap.getCurrCharacter();
            }
            // isDone is checked after each tick, so the last text written stays on screen once the
            // loop stops.
            if (theGap.isDone())
            {
                _stopped = true;
            }
        }
	}

    public string getTimeString()
    {
        string timeString;
        // timerDec is the hundredths part, which stays 0 because the value is whole. 3725 seconds
        // give "Time Elapsed: 1:02:05:0"; hours are not padded.
        int timerDec = Mathf.FloorToInt((_timerValue - Mathf.Floor(_timerValue))*100.0f);
        int timerInt = Mathf.FloorToInt(_timerValue);

        int mins = timerInt / 60;
        int hours = mins / 60;
        timerInt = timerInt % 60;
        mins = mins % 60;
        
        timeString = "Time Elapsed: " + hours;
        
        if (mins < 10)
        {
            timeString = timeString + ":0" + mins;
        }
        else
        {
            timeString = timeString + ":" + mins;
        }
        if (timerInt < 10)
        {
            timeString = timeString + ":0" + timerInt;
        }
        else
        {
            timeString = timeString + ":" + timerInt;
        }
        timeString = timeString + ":" + timerDec;
        return timeString;

    }
    
    public float getTimeValue()
    {
        return _timerValue;
    }
}
