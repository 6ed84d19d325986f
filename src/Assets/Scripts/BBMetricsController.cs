using UnityEngine;
using System.Collections.Generic;

// The analytics service BBMetricsController reported to is not rebuilt:
// each event and its data are written with Debug.Log, e.g. "Event Settings {BBCheatModeOn=0, BBSkipIntro=0}".
public class BBMetricsController {
	
	public static void logEvent(string eventName) {
		Debug.Log("Event " + eventName);
	}
	
	public static void logEvent(string eventName, string key, string value) {
		Debug.Log("Event " + eventName + " {" + key + "=" + value + "}");
	}
	
	public static void logEvent(string eventName, Dictionary<string, string> data) {
		string output = "Event " + eventName + " {";
		bool first = true;
		foreach (KeyValuePair<string, string> entry in data) {
			if (!first) {
				output += ", ";
			}
			first = false;
			output += entry.Key + "=" + entry.Value;
		}
		Debug.Log(output + "}");
	}
}
