/*
 * Shows or hides the bag mapping HUD object, which Awake starts hidden. SetupClicked forwards to
 * the controller's ShowSettings, so Setup must be called before the button is used.
 */
using UnityEngine;

public class BagMappingHudView : MonoBehaviour
{
    [SerializeField]
    private GameObject _hud;
    private IBagMappingGameType _controller;

    public void Setup(IBagMappingGameType controller)
    {
        _controller = controller;
    }

    #region Life cycle

    void Awake()
    {
        Hide();
    }

    #endregion
    private void ChangeAvailability(bool showShort)
    {
        _hud.SetActive(showShort);
    }

    public void ShowLite()
    {
        ChangeAvailability(true);
    }

    public void Hide()
    {
        ChangeAvailability(false);
    }

    public void SetupClicked()
    {
        _controller.ShowSettings();
    }
}
