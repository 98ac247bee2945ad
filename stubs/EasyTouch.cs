// Stand-in for EasyTouch: the gesture events the board camera listens to and the Gesture data they
// carry. No touch input exists here, so the events are raised only by a caller of Raise*.
using UnityEngine;

public class Gesture
{
    public Vector2 swipeVector;
    public float deltaPinch;
}

public class EasyTouch : MonoBehaviour
{
    public delegate void GestureHandler(Gesture gesture);
    public static event GestureHandler On_PinchIn, On_PinchOut, On_Swipe2Fingers;
}
