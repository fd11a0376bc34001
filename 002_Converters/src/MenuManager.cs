using UnityEngine;

/// <summary>
/// The slide-in menus (the pause menu's pages); SlideOutAll closes every open one.
/// </summary>
public class MenuManager : MonoBehaviour
{
    private static MenuManager _instance;

    [SerializeField]
    private GameObject _menus;

    void Awake()
    {
        _instance = this;
    }

    public static void SlideOutAll()
    {
        if (_instance == null)
            return;
        foreach (Transform menu in _instance._menus.transform)
            menu.gameObject.SetActive(false);
    }
}
