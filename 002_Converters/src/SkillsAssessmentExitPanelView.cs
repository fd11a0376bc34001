/*
 * A panel with three buttons whose click handlers callers assign, shown and hidden by toggling its
 * GameObject's active state.
 */
using UnityEngine;

public class SkillsAssessmentExitPanelView : MonoBehaviour 
{
    [SerializeField] private UIEventListener _newSAButton = null;
    [SerializeField] private UIEventListener _repeatSAButton = null;
    [SerializeField] private UIEventListener _exitButton = null;



    /// <summary>
    /// These are write-only, and each assignment replaces the button's previous onClick handler
    /// rather than adding another.
    /// </summary>
    public UIEventListener.VoidDelegate OnNewSAClick { set { _newSAButton.onClick = value; } }
    public UIEventListener.VoidDelegate OnRepeatSAClick { set { _repeatSAButton.onClick = value; } }
    public UIEventListener.VoidDelegate OnExitClick { set { _exitButton.onClick = value; } }


    public void Show()
    {
        gameObject.SetActive(true);
    }



    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
