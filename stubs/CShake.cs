// Stand-in for CShake (Thinksquirrel): camera shake; there is nothing to shake, so ShakeAll does nothing.
using UnityEngine;

namespace Thinksquirrel.CShake
{
    public class CameraShake : MonoBehaviour { public static void ShakeAll() { } }
}
