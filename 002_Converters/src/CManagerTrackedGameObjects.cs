using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Finds the scene's objects by name, inactive ones too.
/// </summary>
public class CManagerTrackedGameObjects : MonoBehaviour
{
    public static CManagerTrackedGameObjects instance;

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
    /// The first object with this name, depth first from the scene roots; null when none.
    /// </summary>
    public GameObject FindGameObject(string objectName)
    {
        foreach (var root in SceneManager.GetActiveScene().GetRootGameObjects())
        {
            var found = Find(root.transform, objectName);
            if (found != null)
                return found.gameObject;
        }
        return null;
    }

    private static Transform Find(Transform parent, string objectName)
    {
        if (parent.gameObject.name == objectName)
            return parent;
        for (int i = 0; i < parent.childCount; i++)
        {
            var found = Find(parent.GetChild(i), objectName);
            if (found != null)
                return found;
        }
        return null;
    }
}
