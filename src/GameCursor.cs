/*
 * Draws a custom mouse cursor on the UI canvas for desktop play. It deactivates itself on mobile
 * platforms and keeps the image and its child particles hidden after each scene change until the
 * mouse moves horizontally. Every frame it maps the mouse position onto the canvas.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameCursor : MonoBehaviour
{
    public Image Image;

    public int LastScene = -1;
    private Vector2 pos;

    // Use this for initialization
    private void Start()
    {
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.WP8Player)
        {
            gameObject.SetActive(false);
        }

        Image.enabled = false;
    }

    // Update is called once per frame
    private void Update()
    {
        // LastScene starts at -1, so the first frame also counts as a scene change and hides the
        // cursor.
        if (Application.loadedLevel != LastScene)
        {
            Image.enabled = false;
            GetComponentInChildren<ParticleSystem>().Stop();
            LastScene = Application.loadedLevel;
        }

        if (Input.GetAxis("Mouse X") != 0)
        {
            if (!Image.enabled)
                GetComponentInChildren<ParticleSystem>().Play();
            Image.enabled = true;
        }


        RectTransformUtility.ScreenPointToLocalPointInRectangle(
            Main.main.MainConfig.Canvas.transform as RectTransform,
            Input.mousePosition,
            Main.main.MainConfig.Canvas.worldCamera,
            out pos);
        transform.position =
            Utils.Translate(Main.main.MainConfig.Canvas.transform.TransformPoint(pos), 0, 0, -100);
    }
}
