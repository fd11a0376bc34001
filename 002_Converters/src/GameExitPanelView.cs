using UnityEngine;

/// <summary>
/// The game's exit dialog: new game, repeat game and exit, each button captioned by the game.
/// </summary>
public class GameExitPanelView : MonoBehaviour
{
    [SerializeField] private UIEventListener _newGameButton = null;
    [SerializeField] private UIEventListener _repeatGameButton = null;
    [SerializeField] private UIEventListener _exitButton = null;

    /// <summary>
    /// Assigning replaces the handler set earlier.
    /// </summary>
    public UIEventListener.VoidDelegate OnNewGameClick { set { _newGameButton.onClick = value; } }
    public UIEventListener.VoidDelegate OnRepeatGameClick { set { _repeatGameButton.onClick = value; } }
    public UIEventListener.VoidDelegate OnExitClick { set { _exitButton.onClick = value; } }

    public void Show(string newGameCaption, string repeatGameCaption, string exitCaption)
    {
        _newGameButton.GetComponent<UILabel>().text = newGameCaption;
        _repeatGameButton.GetComponent<UILabel>().text = repeatGameCaption;
        _exitButton.GetComponent<UILabel>().text = exitCaption;
        gameObject.SetActive(true);
    }
}
