/*
 * Keeps the handedness in memory, loaded from PlayerPrefs on Awake (right-handed if unset);
 * setting it writes PlayerPrefs only when save is true.
 */
using UnityEngine;

/// <summary>
/// The application's own settings: the golfer's handedness, kept in PlayerPrefs when saved.
/// </summary>
public class ApplicationDataManager : MonoBehaviour
{
    private const string IsLeftyKey = "PlayerIsLefty";

    public static ApplicationDataManager instance;

    private bool _isLefty;

    void Awake()
    {
        instance = this;
        _isLefty = PlayerPrefs.GetInt(IsLeftyKey, 0) == 1;
    }

    void OnDestroy()
    {
        // Only clears the reference this object set, leaving a newer instance in place.
        if (instance == this)
            instance = null;
    }

    public bool GetPlayerHandednessIsLefty()
    {
        return _isLefty;
    }

    public void SetPlayerHandednessIsLefty(bool isLefty, bool save)
    {
        _isLefty = isLefty;
        if (save)
            PlayerPrefs.SetInt(IsLeftyKey, isLefty ? 1 : 0);
    }
}
