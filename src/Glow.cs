/*
 * Pulses the alpha of whichever tk2dSprite, tk2dClippedSprite or UI Image is on the object. This
 * runs while Duration is -1 (endless) or still counting down. At 0 it hides the Image, or the
 * Renderer when there is no Image. Value moves between Min and Max on a 0–255 scale, rising while
 * Status is Indo and falling while it is Vindo. The state flips at each end. Play restarts the
 * pulse from Min, and Stop hides the object on the next frame.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class Glow:MonoBehaviour {

    public float Min;
    public float Max = 255;

    public float Value;
    
    public float GlowTime = 1;

    public GlowStatus Status;

    public float Duration = -1;

    tk2dSprite _sprite;
    tk2dClippedSprite _spriteclipped;

    Image _Image;

   
    void Start()
    {
        _sprite = gameObject.GetComponent<tk2dSprite>();
        _spriteclipped = gameObject.GetComponent<tk2dClippedSprite>();
        _Image = gameObject.GetComponent<Image>();
        Value = Min;
    }

 

    void Update()
    {
        if (Duration == -1 || Duration > 0)
        {
            if (_Image != null)
                _Image.enabled = true;
            else
                gameObject.GetComponent<Renderer>().enabled = true;
            if (Duration > 0)
                Duration = Mathf.Clamp(Duration - Time.deltaTime, 0, Duration);

            if (Status == GlowStatus.Indo)
            {

                // The rate is 255/GlowTime per second whatever Min and Max are: with GlowTime 1,
                // Min 0 and Max 127.5, each half-cycle takes 0.5 s.
                Value = Mathf.Clamp(Value + (Time.deltaTime * 255 / GlowTime), Min, Max);
                if (Value == Max) Status = GlowStatus.Vindo;

            }
            else
            {
                Value = Mathf.Clamp(Value - (Time.deltaTime * 255 / GlowTime), Min, Max);
                if (Value == Min) Status = GlowStatus.Indo;
            }
            
            if (_sprite != null)
            {
                _sprite.color = new Color(_sprite.color.r, _sprite.color.g, _sprite.color.b, Value / 255);
            }
            if (_Image != null)
            {
                _Image.color = new Color(_Image.color.r, _Image.color.g, _Image.color.b, Value / 255);
            }
            if (_spriteclipped != null)
            {
                _spriteclipped.color = new Color(_spriteclipped.color.r, _spriteclipped.color.g, _spriteclipped.color.b, Value / 255);
            }
        }
        else
        {
            if (_Image != null)
                _Image.enabled = false;
            else
                gameObject.GetComponent<Renderer>().enabled = false;
        }
    }

    public void Play(float _duration = -1)
    {
        Duration = _duration;
        Value = Min;
        Status = GlowStatus.Indo;
    }

    public void Stop()
    {
        Duration = 0;
    }



}
