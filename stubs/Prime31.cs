// Stand-in for Prime31's plug-in base class (not the plug-in): AbstractManager, the behaviour
// that receives the native plug-in's callbacks. Nothing here calls into a native plug-in.
using UnityEngine;

namespace Prime31
{
    public class AbstractManager : MonoBehaviour
    {
    }
}
