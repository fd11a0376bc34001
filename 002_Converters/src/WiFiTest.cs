/*
 * A Unity screen behaviour that sends the router name and password from two labels to the
 * wrapper's join call. It switches between the main and bridged-config panels, loads the "Main"
 * scene, and forces direct connection through the security service singleton.
 */
using Microsoft.Win32;
using UnityEngine;
using UnityEngine.SceneManagement;
using DalviRelWrapper;
using Communication.Common;

public class WiFiTest : MonoBehaviour {

	public UILabel router;
	public UILabel pass;

	public GameObject connectedMain;
	public GameObject connectedBridgedConfig;

	public void Connect() {
		RIPEErrType retVal = RIPEErrType.RIPE_ERR_FAIL_UNKNOWN;
		retVal = RIPEWrapper.JoinRouter(router.text, pass.text);
	}

	public void Back() {
		SceneManager.LoadScene("Main");
	}

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	public void Update () {
		
	}


	/// <summary>
	/// Shows the bridged-config panel and hides the main one; Cancel reverses this.
	/// </summary>
	public void SwitchToConfigBridgedMode() {
		connectedBridgedConfig.SetActive(true);
		connectedMain.SetActive(false);
	}


	public void Cancel() {
		connectedBridgedConfig.SetActive(false);
		connectedMain.SetActive(true);
	}

	public void SwitchToDirectMode()
	{
		RIPEErrType retVal = RIPEErrType.RIPE_ERR_FAIL_UNKNOWN;
		Security.SecurityWrapperService.Instance.ForceDirectConnect();
	}
}
