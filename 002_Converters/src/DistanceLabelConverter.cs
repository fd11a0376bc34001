using UnityEngine;

[RequireComponent(typeof(UILabel))]
public class DistanceLabelConverter : MonoBehaviour
{
    #region private properties
    private UILabel _cashedLabel;
    #endregion

    #region public methods

    #region Unity Lifecycle

    /// <summary>
    ///     Caching Label text and substribe on UnitConverter events
    /// </summary>
    private void Awake()
    {
        _cashedLabel = GetComponent<UILabel>();
        // Subscribed in Awake rather than OnEnable, so the label keeps following unit changes
        // while disabled.
        UnitsConverter.Instance.OnUnitsChanged += OnUnitsChanged;
    }

    /// <summary>
    ///     Apply new text with correct Units on enable
    /// </summary>
    private void OnEnable()
    {
        OnUnitsChanged();
    }

    #endregion

    /// <summary>
    ///     Called when Unit type is changed in UnitConverter
    /// </summary>
    private void OnUnitsChanged()
    {
        _cashedLabel.text = UnitsConverter.Instance.GetUnits(_cashedLabel.text);
    }

    /// <summary>
    ///     Unsubscribe from events on Destroy
    /// </summary>
    private void OnDestroy()
    {
        // Pairs with the Awake subscription so the converter stops calling into a destroyed label.
        UnitsConverter.Instance.OnUnitsChanged -= OnUnitsChanged;
    }

    #endregion
}
