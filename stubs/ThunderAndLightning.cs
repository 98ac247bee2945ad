// Stand-in for Thunder and Lightning (DigitalRuby): the sphere-shaped lightning bolt component,
// keeping its radius; no bolts are drawn.
using UnityEngine;

namespace DigitalRuby.ThunderAndLightning
{
    public class LightningBoltShapeSphereScript : MonoBehaviour { public float Radius = 1; }
}
