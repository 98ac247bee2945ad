/*
 * Moves and zooms a tk2dCamera in response to EasyTouch two-finger swipes and pinches. Position is
 * clamped to fixed bounds. Pinches may push the zoom up to 0.2 past ZoomMin or ZoomMax, and Update
 * eases it back once no finger touches the screen. When the zoom falls to 1.1 or below, Update
 * tweens the camera back to its local origin, and AnimationPosition stops a new tween from
 * starting every frame. Awake stores the component in the static instance so other code can reach
 * it.
 */
using DG.Tweening;
using UnityEngine;

public class BoardCamera : MonoBehaviour {
	public tk2dCamera selectedCamera;
	public static BoardCamera instance;
    public bool AnimationPosition;
    public int DownBound = 130;
    public int LeftBound = -60;
    public int RightBound = 120;
    public int UpBound = -194;
    public float ZoomMax = 2f;
    public float ZoomMin = 1f;

    public void Awake()
    {
        instance = this;
        selectedCamera = gameObject.GetComponent<tk2dCamera>();
    }

    void Start()
    {
        // The handlers are removed in OnDestroy, so a destroyed camera receives no gesture events.
        EasyTouch.On_PinchIn += ZoomIn;
        EasyTouch.On_PinchOut += ZoomOut;
        EasyTouch.On_Swipe2Fingers += Swipe;
        AnimationPosition = false;
    }

    void OnDestroy()
    {
        EasyTouch.On_PinchIn -= ZoomIn;
        EasyTouch.On_PinchOut -= ZoomOut;
        EasyTouch.On_Swipe2Fingers -= Swipe;
    }

    void Swipe(Gesture gesture)
    {
        // Normalizing drops the swipe speed, so each event moves the camera 10 units opposite the
        // swipe, with z kept at -10. A swipe vector of (3,4) normalizes to (0.6,0.8) and shifts
        // the camera by (-6,-8).
        selectedCamera.transform.position = new Vector3(selectedCamera.transform.position.x - gesture.swipeVector.normalized.x * 10, selectedCamera.transform.position.y - gesture.swipeVector.normalized.y * 10, -10);

        // Y is held between UpBound and DownBound, which is -194 to 130 by default, so UpBound is
        // the lower y value.
        if (selectedCamera.transform.position.y < UpBound)
        {
            selectedCamera.transform.position = new Vector3(selectedCamera.transform.position.x, UpBound, -10);
        }
        if (selectedCamera.transform.position.y > DownBound)
        {
            selectedCamera.transform.position = new Vector3(selectedCamera.transform.position.x, DownBound, -10);
        }


        // X is clamped the same way, to LeftBound..RightBound, which is -60 to 120 by default.
        if (selectedCamera.transform.position.x < LeftBound)
        {
            selectedCamera.transform.position = new Vector3(LeftBound, selectedCamera.transform.position.y, -10);
        }
        if (selectedCamera.transform.position.x > RightBound)
        {
            selectedCamera.transform.position = new Vector3(RightBound, selectedCamera.transform.position.y, -10);
        }
    }
    void ZoomOut(Gesture  gesture)
    {
        selectedCamera.ZoomFactor += gesture.deltaPinch / 500;
        // The cap is 0.2 above ZoomMax, 2.2 by default, and Update later eases the zoom back down
        // to 2.
        if (selectedCamera.ZoomFactor > ZoomMax + 0.2f)
        {
            selectedCamera.ZoomFactor = (ZoomMax + 0.2f);
        }
    }
    void ZoomIn(Gesture gesture)
    {
        selectedCamera.ZoomFactor -= gesture.deltaPinch / 500;
        // The floor is 0.2 below ZoomMin, 0.8 by default, and Update later eases the zoom back up
        // to 1.
        if (selectedCamera.ZoomFactor < ZoomMin - 0.2f)
        {
            selectedCamera.ZoomFactor = (ZoomMin - 0.2f);
        }
    }

    public void AcabaZoom()
    {
        // Tweens the zoom factor to 1 over 0.3 seconds.
        DOTween.To(() => selectedCamera.ZoomFactor,
        x => selectedCamera.ZoomFactor = x, 1f, 0.3f);
    }

    void Update()
    {
        // The flag stays true until the 2-second InOutBack tween completes, so only one
        // return-to-origin tween runs at a time.
        if (selectedCamera.ZoomFactor <= 1.1f && !AnimationPosition && selectedCamera.transform.localPosition != Vector3.zero)
        {
            AnimationPosition = true;
            selectedCamera.transform.DOLocalMove(Vector3.zero, 2f, false).SetEase(Ease.InOutBack).OnComplete(() => { AnimationPosition = false; });
        }

        // The zoom is corrected only once every touch has ended, so it does not fight an active
        // pinch. Each frame it moves Time.deltaTime toward the range, and the clamp stops it at
        // the edge. At 60 fps, a zoom of 2.2 takes about 12 frames to reach 2.
        if (Input.touchCount == 0)
        {
            if (selectedCamera.ZoomFactor > ZoomMax)
            {
                selectedCamera.ZoomFactor = Mathf.Clamp(selectedCamera.ZoomFactor - Time.deltaTime, ZoomMin, ZoomMax);
            }

            if (selectedCamera.ZoomFactor < ZoomMin)
            {
                selectedCamera.ZoomFactor = Mathf.Clamp(selectedCamera.ZoomFactor + Time.deltaTime, ZoomMin, ZoomMax);
            }

        }

    }
}
