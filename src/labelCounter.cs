using DG.Tweening;
using TMPro;
using UnityEngine;

public class labelCounter : MonoBehaviour
{
    bool Started;

    public string StringFormat;

    public TextMeshPro label;
    private float _oldvalue;
    private float _value;

    public float Value
    {
        set
        {
            // On the first set the label shows the value at once; later changes animate from the
            // old value over one second.
            DOTween.Kill(this);
            _oldvalue = _value;
            _value = value;
            if (!Started)
            {
                Started = true;
                updatelabel(_value);
            }
            else if (_oldvalue != _value)
                DOTween.To(() => _oldvalue, x =>
                {
                    // The tween overwrites _value while it runs, so a set made during an animation
                    // stops it and starts from the displayed number.
                    _value = x;
                    updatelabel(_value);
                }, _value, 1f).SetTarget(this);
        }
    }

    private void updatelabel(float _value)
    {
        // Without a format the value is rounded up; for example, 12.1 shows as 13.
        if (StringFormat != string.Empty)
            label.text = string.Format(StringFormat, _value);
        else
            label.text = Mathf.CeilToInt(_value).ToString();
    }

    // Use this for initialization
    private void Start()
    {
    }

    // Update is called once per frame
    private void Update()
    {
    }
}
