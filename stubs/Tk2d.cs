// Stand-in for 2D Toolkit (tk2d): sprites that keep the sprite name set by SetSprite (read back
// through CurrentSprite.name), their colour, scale and sorting order; the clipped sprite's clip
// rect; the tk2d camera's zoom; the UI item type. No rendering behind them.
using System;
using UnityEngine;

public class tk2dSpriteDefinition { public string name; }

public class tk2dBaseSprite : MonoBehaviour
{
    public string spriteName = "";
    public Color color = Color.white;
    public Vector3 scale = Vector3.one;
    public int SortingOrder;
    public tk2dSpriteDefinition CurrentSprite { get { return new tk2dSpriteDefinition { name = spriteName }; } }
    public void SetSprite(string name) { spriteName = name; }
}

public class tk2dSprite : tk2dBaseSprite { }

public class tk2dClippedSprite : tk2dBaseSprite { public Rect ClipRect = new Rect(0, 0, 1, 1); }

public class tk2dCamera : MonoBehaviour { public float ZoomFactor = 1; }

public class tk2dUIItem : MonoBehaviour { public event Action<tk2dUIItem> OnReleaseUIItem; }
