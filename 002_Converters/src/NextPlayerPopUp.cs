using System.Collections;
using UnityEngine;

/// <summary>
/// The popup that names the round and the player up next in a multi-player challenge.
/// </summary>
public class NextPlayerPopUp : MonoBehaviour
{
    private const float FadeSeconds = 2f;

    public static NextPlayerPopUp instance;

    [SerializeField]
    private UILabel _round;
    [SerializeField]
    private UILabel _player;

    void Awake()
    {
        instance = this;
    }

    void OnDestroy()
    {
        if (instance == this)
            instance = null;
    }

    /// <summary>
    /// Shows the popup until TurnOffPopUp.
    /// </summary>
    public void SetPlayer(string round, string playerName)
    {
        StopAllCoroutines();
        _round.text = round;
        _player.text = playerName;
        Display(true);
    }

    /// <summary>
    /// Shows the popup, which fades out by itself.
    /// </summary>
    public void SetPlayerFade(string round, string playerName)
    {
        SetPlayer(round, playerName);
        StartCoroutine(FadeOut());
    }

    public void TurnOffPopUp()
    {
        Display(false);
    }

    private IEnumerator FadeOut()
    {
        yield return new WaitForSeconds(FadeSeconds);
        Display(false);
    }

    private void Display(bool show)
    {
        _round.gameObject.SetActive(show);
        _player.gameObject.SetActive(show);
    }
}
