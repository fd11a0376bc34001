/*
 * Builds an app-version request from device fields, queues it through the base class, and hands a
 * JSON reply to the update controller before ending the web service call. One lazily created
 * instance sets up queue memory when built.
 */
using UnityEngine;
using System.Collections.Generic;

public class General : APIBaseClass {
	#region SINGLETON PATTERN
	
	/// SINGLETON PATTERN ///
	
	private static WebService.API_REQUEST_TYPE ART;
	private static WebService.API_SERVICE_CALL_TYPE SCT;
	
	/// <summary>
	/// Private, so instances come only from Instance.
	/// </summary>
	private General () {
		InitializeQueueMemory();
	}
	
	static General _singleton = null;
	
	public static General Instance {
		get {
			if (_singleton == null) {
				_singleton = new General ();
			}
			
			return _singleton;
		}
	}
	#endregion
	
	
	// CALL TO GET THE APP VERSION INFO FROM THE SERVER
	public void GetAppVersion(string swVersion, string esn = null, string fwVersion = null) {
		SCT = WebService.API_SERVICE_CALL_TYPE.GET_APP_VERSION;
		Dictionary<string,string> devObjs = new Dictionary<string, string>  { {"dev","YOUR_DEV_ID"}, {"softwareversion", swVersion} };
		// esn and firmwareversion are sent only when non-empty, so null defaults leave them out.
		if(!string.IsNullOrEmpty(esn)) {
			devObjs.Add("esn", esn);
		}
		if(!string.IsNullOrEmpty(fwVersion)) {
			devObjs.Add("firmwareversion", fwVersion);
		}
		
		// ".php" is appended to the URL, and the values go only as key-value pairs.
		AddToQueue ( WebService.GetRequestURL(ART, SCT, true) + ".php", (List<dataObject>)null, devObjs, SCT, ART);
	}
	
	// HANDLES RETURNED DATA FROM REQUESTS MADE FOR THE APP VERSION
	public void ReturnedFromAPICall(WebService.API_SERVICE_CALL_TYPE sct, JSONObject json) {
		// Null replies and other call types are ignored, so EndWebServiceCall is not reached for
		// them.
		if (json != null) {
			switch (sct) {
				case WebService.API_SERVICE_CALL_TYPE.GET_APP_VERSION:
					SoftwareVersionUpdateController.Process(json);
					
					EndWebServiceCall();
					break;
			}

		}
	}
}
