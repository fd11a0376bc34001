/*
 * Shows the results of a bag mapping game as a series of pages and can export them as PDF
 * screenshots. The data comes from a controller's game data when a controller is set, otherwise
 * from game data passed in directly. For a completed game, page 1 is the side overview and page 2
 * the top overview, and every page after that shows one point taken from SortedPoints. For an
 * unfinished game, every page shows a point. Show subscribes to the game data's total/carry change
 * event and Hide unsubscribes from it, so the two calls must be made in pairs.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

public class BagMappingResultsView : MonoBehaviour
{
    public const string PathToPrefab = "Prefabs/BagMapping/BagMappingResultsView";

    [SerializeField] private UIEventListener _prevPointButton;
    [SerializeField] private UIEventListener _nextPointButton;
    [SerializeField] private UIEventListener _exportButton;
      
    [SerializeField] private UILabel _pointHeader;
    [SerializeField] private UILabel _pointNumberLabel;
    [SerializeField] private BagMappingIndividualResultsView _individualView;
    [SerializeField] private BagMappingSideFinalResultsView _sideFinalOverview;
    [SerializeField] private BagMappingTopFinalResultsView _topFinalOverview;

    [SerializeField] private UIToggle _totalToggle;
    [SerializeField] private UIToggle _carryToggle;
    [SerializeField] private UIProgressBar _pdfExportProgressBar;
    [SerializeField] private GameObject _blockPanel;
    
    private IBagMappingGameType _controller;
    private BagMappingGameData _gameData;

    private int _currentPage = 1;

    /// <summary>
    /// Falls back to _gameData both when there is no controller and when the controller has no game
    /// data yet.
    /// </summary>
    private IList<BagMappingPointSetup> Points
    {
        get
        {
            if (_controller != null && _controller.GameData != null)
            {
                return _controller.GameData.Points;
            }
            return _gameData.Points;
        }
    }

    private IList<BagMappingPointSetup> SortedPoints
    {
        get
        {
            if (_controller != null && _controller.GameData != null)
            {
                return _controller.GameData.SortedPoints;
            }
            return _gameData.SortedPoints;
        }
    }

    /// <summary>
    /// Unlike Points, this returns the controller's GameData even when it is null; it falls back to
    /// _gameData only when there is no controller.
    /// </summary>
    private BagMappingGameData GameData
    {
        get { return _controller != null ? _controller.GameData : _gameData; }
    }

    /// <summary>
    /// A view with no controller counts as completed, so it always shows the two overview pages.
    /// </summary>
    private bool IsGameCompleted
    {
        get { return _controller == null || _controller.IsGameCompleted; }
    }

    /// <summary>
    /// Loads the prefab from Resources and parents it under the 2D UI root. It throws if the prefab
    /// is missing or has no BagMappingResultsView component.
    /// </summary>
    public static BagMappingResultsView Create()
    {
        var prefab = Resources.Load<GameObject>(PathToPrefab);
        if (prefab == null)
        {
            throw new Exception("There is no prefab for path: " + PathToPrefab);
        }
        var uiRoot = CManagerTrackedGameObjects.instance.FindGameObject("_UI Root (2D)");
        var go = NGUITools.AddChild(uiRoot, prefab);
        var view = go.GetComponent<BagMappingResultsView>();
        if (view == null)
        {
            throw new Exception("BagMappingSetupView not attached to created GameObject");
        }

        return view;
    }

    public void DestroyView()
    {
        Destroy(gameObject);
    }

    /// <summary>
    /// GameData must already be reachable through Init, because this subscribes to its event before
    /// the first UpdateView.
    /// </summary>
    public void Show()
    {
        GameData.OnIsTotalChanged += OnIsTotalChanged;
        ChangeVisibilityStatus(true);
        UpdateView();
    }

    public void Init(IBagMappingGameType controller)
    {
        _controller = controller;
    }
    
    /// <summary>
    /// Only this overload resets the page; Init with a controller keeps the current page.
    /// </summary>
    public void Init(BagMappingGameData gameData)
    {
        _gameData = gameData;
        ResetPageNumber();
    }

    public void Deinit()
    {
        ResetPageNumber();
        _sideFinalOverview.Deinit();
        _topFinalOverview.Deinit();
    }
    
    public void Hide()
    {
        GameData.OnIsTotalChanged -= OnIsTotalChanged;
        gameObject.SetActive(false);
    }
    
    public void ResetPageNumber()
    {
        _currentPage = 1;
    }

    #region MonoBehaviourMessages
    private void Awake()
    {
        if (UIOfflinePanelAutoHide.Instance != null)
        {
            UIOfflinePanelAutoHide.Instance.AddAutoHideTriggerPanel(gameObject);
        }
    }
    /// <summary>
    /// The handlers are added on enable and removed on disable, so hiding and showing the object
    /// again does not register them twice.
    /// </summary>
    private void OnEnable()
    {
        EventDelegate.Add(_carryToggle.onChange, OnCarryChanged);
        // Both toggles share one handler, which reads only the total toggle.
        EventDelegate.Add(_totalToggle.onChange, OnCarryChanged);
    }
    
    private void Start()
    {
        if (_prevPointButton != null)
        {
            // Assigning onClick replaces any listener that was set before, rather than adding one.
            _prevPointButton.onClick = OnPrevPageClick;
        }
        if (_nextPointButton != null)
        {
            _nextPointButton.onClick = OnNextPageClick;
        }
        if (_exportButton != null)
        {
            _exportButton.onClick = OnExportButtonClick;
        }
        
        // Sets the toggles from the stored choice, so that the carry toggle is on exactly when
        // total is off.
        if (GameData != null)
        {
            _totalToggle.value = GameData.IsTotalSelected;
            _carryToggle.value = !GameData.IsTotalSelected;
        }
    }
    
    private void OnDisable()
    {
        EventDelegate.Remove(_carryToggle.onChange, OnCarryChanged);
        EventDelegate.Remove(_totalToggle.onChange, OnCarryChanged);
    }
    #endregion

    #region HandlingEvents
    /// <summary>
    /// A change on either toggle writes the total toggle's state into GameData. GameData then
    /// raises OnIsTotalChanged, which redraws through OnIsTotalChanged while the view is shown.
    /// </summary>
    private void OnCarryChanged()
    {
        if (GameData != null)
        {
            GameData.IsTotalSelected = _totalToggle.value;
        }
    }

    private void OnIsTotalChanged()
    {
        UpdateView();
    }

    /// <summary>
    /// Export also calls this with a null object to step through the pages. It stops at the last
    /// page, so repeated calls cannot run past it.
    /// </summary>
    private void OnNextPageClick(GameObject go)
    {
        if (Points != null && Points.Count > 0 && _currentPage < GetMaxPageNumber())
        {
            _currentPage++;
            UpdateView();
        }
    }

    private void OnPrevPageClick(GameObject go)
    {
        if (Points != null && Points.Count > 0 && _currentPage > 1)
        {
            _currentPage--;
            UpdateView();
        }
    }
    #endregion

    private void UpdateView()
    {
        // With no points, everything is hidden and the individual view is given no point and a
        // zero index and count; this still reads the gap settings from GameData.
        if (Points == null)
        {
            _individualView.gameObject.SetActive(false);
            _sideFinalOverview.gameObject.SetActive(false);
            _topFinalOverview.gameObject.SetActive(false);
            _pointHeader.text = string.Empty;
            _pointNumberLabel.text = string.Empty;
            _individualView.Init(null, 0, 0, false, GameData.IntendedGap, GameData.GapTolerance);
            return;
        }

        var maxPageNumber = GetMaxPageNumber();
        // The last-page check comes first, so it decides which buttons show when page 1 is also
        // the last page.
        if (_currentPage == maxPageNumber)
        {
            _nextPointButton.gameObject.SetActive(false);
            _prevPointButton.gameObject.SetActive(true);
        }
        else if (_currentPage == 1)
        {
            _prevPointButton.gameObject.SetActive(false);
            _nextPointButton.gameObject.SetActive(true);
        }
        else
        {
            _nextPointButton.gameObject.SetActive(true);
            _prevPointButton.gameObject.SetActive(true);
        }

        // The "D" format is the current culture's long date pattern, shown in upper case.
        _pointHeader.text = string.Format("BAG MAPPING: {0}", GameData.GameStartTime.ToString("D").ToUpper());

        _pointNumberLabel.text = string.Format("PAGE {0} OF {1}", _currentPage, maxPageNumber);
        // Adding 2 for an unfinished game pushes every page past cases 1 and 2. For example, page
        // 1 becomes 3 and reaches the individual results.
        switch (IsGameCompleted ? _currentPage : _currentPage + 2)
        {
            case 1:
                ShowSideFinalOverview();
                break;
            case 2:
                ShowTopFinalOverview();
                break;
            default:
                ShowIndividualResults();
                break;
        }
    }
    
    /// <summary>
    /// The overview pages show the total/carry toggles; the individual page hides them.
    /// </summary>
    private void ShowSideFinalOverview()
    {
        ShowHideTotalCarryToggles(true);
        _sideFinalOverview.Init(GameData);
        _individualView.gameObject.SetActive(false);
        _topFinalOverview.gameObject.SetActive(false);
        _sideFinalOverview.gameObject.SetActive(true);
    }

    private void ShowTopFinalOverview()
    {
        ShowHideTotalCarryToggles(true);
        _topFinalOverview.Init(GameData);
        _individualView.gameObject.SetActive(false);
        _sideFinalOverview.gameObject.SetActive(false);
        _topFinalOverview.gameObject.SetActive(true);
    }

    private void ShowIndividualResults()
    {
        ShowHideTotalCarryToggles(false);
        // Pages 1 and 2 are the overviews of a completed game, so page 3 maps to pointIndex 1 and
        // SortedPoints[0]; an unfinished game has no overviews, so page 1 does.
        // pointIndex is passed on as a one-based position out of SortedPoints.Count.
        var pointIndex = IsGameCompleted ? _currentPage - 2 : _currentPage;
        _individualView.Init(SortedPoints[pointIndex - 1], pointIndex, SortedPoints.Count, GameData.IsTotalSelected,
          GameData.IntendedGap, GameData.GapTolerance);
        _sideFinalOverview.gameObject.SetActive(false);
        _topFinalOverview.gameObject.SetActive(false);
        _individualView.gameObject.SetActive(true);
    }

    private int GetMaxPageNumber()
    {
        if (Points == null) return 0;
        // The two overview pages exist only once the game is completed. For an unfinished game the
        // page count equals the point count, one page per point.
        return IsGameCompleted ? Points.Count + 2 : Points.Count;
    }

    /// <summary>
    /// Toggles both controls together, so they are always either both shown or both hidden.
    /// </summary>
    private void ShowHideTotalCarryToggles(bool show)
    {
        _carryToggle.gameObject.SetActive(show);
        _totalToggle.gameObject.SetActive(show);
    }

    private void ChangeVisibilityStatus(bool isVisible)
    {
        gameObject.SetActive(isVisible);
    }

    /// <summary>
    /// Without a controller, or while the game is unfinished, the view just hides; a completed game
    /// asks the controller for its exit popup instead.
    /// </summary>
    public void OnCloseButtonClicked()
    {
        if (_controller == null || (_controller != null && !_controller.IsGameCompleted))
        {
            Hide();
        }
        else
        {
            _controller.ShowExitPopup();
        }
    }
    
    #region PdfExport

    /// <summary>
    /// The progress bar is shown here and hidden again in FinishExport, once the PDF export
    /// coroutine reports completion.
    /// </summary>
    private void OnExportButtonClick(GameObject go)
    {
        _pdfExportProgressBar.gameObject.SetActive(true);
        StartCoroutine(PdfExportProcess(
          PdfExportProcessResultAction,
          UpdateExportProgress));
    }

    /// <summary>
    /// Runs the PDF export coroutine on this MonoBehaviour, with one texture for each captured
    /// graph.
    /// </summary>
    private void PdfExportProcessResultAction(BagMappingGameData gameData, Texture2D[] texture2Ds)
    {
        var controller = new BmPdfExportController();
        StartCoroutine(controller.ExportGame(
          gameData,
          texture2Ds, 
          FinishExport));
    }

    private IEnumerator PdfExportProcess(Action<BagMappingGameData, Texture2D[]> processResultAction, Action<float> updateProgressAction)
    {
        // Capture starts from page 1, the side overview, and waits a second after redrawing before
        // the first screenshot.
        if (_currentPage != 1)
        {
            ResetPageNumber();
            UpdateView();
            yield return new WaitForSeconds(1f);
        }
        
        // One step is counted for each overview, one for each point and one for the final reset.
        // With 4 points there are 7 steps: 1/7, then 2/7, then 3/7 to 6/7 across the point loop,
        // and 1 at the end.
        var stepsCount = GameData.Points.Count + 3;
        Action<float> updateProgress = f =>
        {
            if (updateProgressAction != null)
                updateProgressAction(f);
        };
        
        // The block panel stays on through the whole capture and goes off right after the export
        // coroutine is started, not when it ends.
        _blockPanel.SetActive(true);
        var graphScreenshots = new List<Texture2D>();
        var screenshot = UIRoot.list[0].GetComponentInChildren<WidgetScreenshot>();

        // MakeSideFinalOverviewScreenshot
        yield return StartCoroutine(MakeScreenshotOf(
            screenshot,
            _sideFinalOverview.GraphWidget, 
            tex => graphScreenshots.Add(tex)));
        updateProgress(1f / stepsCount);
        // Moves from the side overview (page 1) to the top overview (page 2). Each later call in
        // the loop moves on one point page.
        OnNextPageClick(null);
        yield return new WaitForSeconds(1.0f);
        
        // MakeTopFinalOverviewScreenshot
        yield return StartCoroutine(MakeScreenshotOf(
            screenshot,
            _topFinalOverview.GraphWidget, 
            tex => graphScreenshots.Add(tex)));
        updateProgress(2f / stepsCount);
        
        // MakeIndividualResultsScreenshot
        for (int i = 0; i < GameData.Points.Count; i++)
        {
            OnNextPageClick(null);
            yield return new WaitForSeconds(1.0f);
            yield return StartCoroutine(MakeScreenshotOf(
               screenshot,
               _individualView.GraphWidget, 
               tex => graphScreenshots.Add(tex)));
            updateProgress((i + 3f) / stepsCount);
        }

        // Returns the view to page 1 once every page has been captured.
        ResetPageNumber();
        UpdateView();
        yield return new WaitForSeconds(0.5f);
        updateProgress(1f);

        processResultAction(GameData, graphScreenshots.ToArray());
        _blockPanel.SetActive(false);
    }

    /// <summary>
    /// Turns the callback-based screenshot call into a coroutine. It checks a flag at the end of
    /// each frame, so a caller that yields on it resumes only after the callback has run.
    /// </summary>
    private IEnumerator MakeScreenshotOf(
      WidgetScreenshot screenshotComponent, 
      UIWidget sourceWidget, 
      Action<Texture2D> resultAction)
    {
        var isComplete = false;
        Texture2D texture = null;
        screenshotComponent.MakeScreenshotOf(sourceWidget, tex =>
        {
            texture = tex;
            isComplete = true;
        });
        while (!isComplete)
        {
            yield return new WaitForEndOfFrame();
        }      
        resultAction(texture);
    }
    
    private void UpdateExportProgress(float progress)
    {
        _pdfExportProgressBar.value = progress;
    }
    
    private void FinishExport()
    {
        _pdfExportProgressBar.gameObject.SetActive(false);
    }
    
    #endregion
}
