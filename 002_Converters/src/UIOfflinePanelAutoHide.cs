/*
 * Polls in Update rather than reacting to events: panels register and unregister by reference, a
 * repeated registration is ignored, and the offline panel is turned back on only if this component
 * is the one that turned it off.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the offline panel hidden while one of the trigger panels shows, and brings it back when
/// none does.
/// </summary>
public class UIOfflinePanelAutoHide : MonoBehaviour
{
    public static UIOfflinePanelAutoHide Instance;

    [SerializeField]
    private GameObject _offlinePanel;

    private readonly List<GameObject> _triggerPanels = new List<GameObject>();
    private bool _isHiddenByTrigger;

    void Awake()
    {
        Instance = this;
    }

    public void AddAutoHideTriggerPanel(GameObject panel)
    {
        if (!_triggerPanels.Contains(panel))
            _triggerPanels.Add(panel);
    }

    public void RemoveAutoHideTriggerPanel(GameObject panel)
    {
        _triggerPanels.Remove(panel);
    }

    void Update()
    {
        bool isTriggerShown = _triggerPanels.Exists(panel => panel.activeInHierarchy);
        // Testing activeSelf means a panel that is already off when a trigger appears is never
        // flagged, so it stays off after the triggers go.
        if (isTriggerShown && _offlinePanel.activeSelf)
        {
            _offlinePanel.SetActive(false);
            _isHiddenByTrigger = true;
        }
        else if (!isTriggerShown && _isHiddenByTrigger)
        {
            _offlinePanel.SetActive(true);
            _isHiddenByTrigger = false;
        }
    }
}
