using UnityEngine;

/// <summary>
/// The range's overlay panel, faded in while the player is at the tee and out while the ball flies.
/// </summary>
public class PanelFade : MonoBehaviour
{
    public static PanelFade instance;

    [SerializeField]
    private GameObject _panel;

    void Awake()
    {
        instance = this;
    }

    public void FadeIn()
    {
        _panel.SetActive(true);
    }

    public void FadeOut()
    {
        _panel.SetActive(false);
    }
}
