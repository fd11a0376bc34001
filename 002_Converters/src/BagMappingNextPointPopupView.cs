/*
 * Popup shown between clubs with the upcoming club's number, total count, name and large icon,
 * plus a ten-second countdown that proceeds on its own. Create loads the prefab and parents it
 * under the 2D UI root, and Show supplies the controller that every button handler calls into, so
 * Show must run before any click. Proceed, redo-club and redo-shot map to NextPoint, RedoPoint and
 * RedoShot, and Close acts as Proceed. The object is registered with the offline auto-hide panel
 * from Awake to OnDestroy.
 */
using System.Collections;
using UnityEngine;

public class BagMappingNextPointPopupView : MonoBehaviour
{
    public const string PathToPrefab = "Prefabs/BagMapping/BagMappingNextClubPopup";

    /// <summary>
    /// Countdown length in seconds.
    /// </summary>
    const int DefaultTimeInterval = 10;

    [SerializeField]
    UILabel _numberOfPointLabel;
    [SerializeField]
    UILabel _numberOfPointLabel2;
    [SerializeField]
    UILabel _maxNumberOfPointsLabel;
    [SerializeField]
    UILabel _clubNameLabel;
    [SerializeField]
	UILabel _timerLabel;
    [SerializeField]
    UISprite _clubImage;

    [SerializeField]
    UIEventListener _closeButton;
    [SerializeField]
    UIEventListener _proceedButton;
    [SerializeField]
    UIEventListener _redoPrevPointButton;
    [SerializeField]
    UIEventListener _returnToPrevShotButton;

    /// <summary>
    /// Set by Show; it stays null until then, and every button handler depends on it.
    /// </summary>
    IGameImprovementGameType _controller;

    void Awake()
    {
        UIOfflinePanelAutoHide.Instance.AddAutoHideTriggerPanel(this.gameObject);
	}
	
    void Start()
    {
        _closeButton.onClick = OnCloseButtonClick;
        _proceedButton.onClick = OnProceedButtonClick;
        _redoPrevPointButton.onClick = OnRedoPrevTargetButtonClick;
        _returnToPrevShotButton.onClick = OnReturnToPrevShotButtonClick;
    }

    void OnDestroy()
    {
        UIOfflinePanelAutoHide.Instance.RemoveAutoHideTriggerPanel(this.gameObject);
    }

    /// <summary>
    /// Throws when the prefab is missing or lacks this component; the UI root is found by its
    /// object name.
    /// </summary>
    public static BagMappingNextPointPopupView Create()
    {
        GameObject resource = Resources.Load<GameObject>(PathToPrefab);
        if (resource == null)
            throw new System.Exception("There is no prefab for path: " + PathToPrefab);

        GameObject uiRoot = CManagerTrackedGameObjects.instance.FindGameObject("_UI Root (2D)");
        BagMappingNextPointPopupView popup = NGUITools.AddChild(uiRoot, resource).GetComponent<BagMappingNextPointPopupView>();

        if (popup == null)
            throw new System.Exception("BagMappingNextPointPopupView not attached to created GameObject");

        return popup;
    }

    public void Show(IGameImprovementGameType controller, BagMappingPointSetup setup, int pointNumber, int maxPoints)
    {
        _controller = controller;

        // if object is active
        if (gameObject.activeInHierarchy)
        {
            // and timer is running
            StopAllCoroutines();
        }

        _numberOfPointLabel.text = string.Format("CLUB #{0}", pointNumber.ToString());
        _numberOfPointLabel2.text = pointNumber.ToString();
        _maxNumberOfPointsLabel.text = maxPoints.ToString();
        _clubNameLabel.text = setup.ClubName;
        _clubImage.spriteName = Club.GetClubHighresSpriteName(setup.ClubName);

        gameObject.SetActive(true);

        // Started after SetActive(true), since Unity cannot start a coroutine on an inactive
        // object; because Show stops any earlier coroutine first, a repeated call restarts the
        // countdown instead of running two.
        StartCoroutine(StartTimer());
    }

    public void Hide()
    {
        // Stopping the timer first keeps it from firing Proceed after the popup is hidden.
        StopAllCoroutines();
		gameObject.SetActive(false);
    }

    #region EventsListeners

    void OnProceedButtonClick(GameObject go)
    {
        // Hide runs before the controller call, so the countdown cannot trigger a second advance.
        Hide();
        _controller.NextPoint();
    }

    void OnRedoPrevTargetButtonClick(GameObject go)
    {
        Hide();
        _controller.RedoPoint();
    }

    void OnReturnToPrevShotButtonClick(GameObject go)
    {
        Hide();
        _controller.RedoShot();
    }

    void OnCloseButtonClick(GameObject go)
    {
        OnProceedButtonClick(null);
    }

    #endregion

    #region Timer

    IEnumerator StartTimer()
    {
		// Time.time is scaled game time, so the countdown pauses while timeScale is zero.
		float startTime = Time.time;
		float timePassed = 0;
        while(timePassed < DefaultTimeInterval)
        {
            timePassed = Time.time - startTime;
			// Shows whole seconds left: after 3.4 seconds, 6.6 remain and the label reads ":7".
			_timerLabel.text = string.Format(":{0}", (DefaultTimeInterval - timePassed).ToString("F0"));
            yield return null;
        }

        // Proceeds only when the popup is still active once time runs out.
        if (this.gameObject.activeInHierarchy)
            OnProceedButtonClick(null);
    }

    #endregion
}
