using UnityEngine;

/// <summary>
/// The pause menu's settings: how many tracers to show and the golfer's handedness.
/// </summary>
public class PauseSettings : MonoBehaviour
{
    public static PauseSettings instance;

    public TracerManager.TRACER_AMOUNT tracersToDisplay = TracerManager.TRACER_AMOUNT.ALL;

    [SerializeField]
    private UILabel _handedness;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        UpdateHandnessValue();
    }

    /// <summary>
    /// Shows the handedness that the application holds now.
    /// </summary>
    public void UpdateHandnessValue()
    {
        _handedness.text = ApplicationDataManager.instance.GetPlayerHandednessIsLefty() ? "LEFT HANDED" : "RIGHT HANDED";
    }
}
