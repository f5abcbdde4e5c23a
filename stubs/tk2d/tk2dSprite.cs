// Stand-in for 2D Toolkit sprites: they keep the sprite name and clip rect the code sets.
using UnityEngine;

public class tk2dSprite : MonoBehaviour {
    public string spriteName;

    public void SetSprite (string name) { spriteName = name; }
}

public class tk2dClippedSprite : MonoBehaviour {
    public Rect ClipRect = new Rect(0f, 0f, 1f, 1f);
}
