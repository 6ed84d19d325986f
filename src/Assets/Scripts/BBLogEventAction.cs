/*
 * Logs a metrics event on touch release, adding param under the name action when param is set.
 */
using UnityEngine;

public class BBLogEventAction : MonoBehaviour {
	
	public string eventKey = "button_metric";
	public string param;
	
	void doTouchUp(){
		if(param == null){
			BBMetricsController.logEvent(eventKey);
		}else{
			BBMetricsController.logEvent(eventKey , "action" , param);
		}
	}

}
