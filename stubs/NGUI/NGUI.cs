// Stand-in for the NGUI widgets that the scripts use. Nothing is drawn: a widget holds what the game
// sets on it, and a tween only counts its time (no interpolation) before it sends its finish message.
using UnityEngine;

public class UILabel : MonoBehaviour
{
    public string text = "";
}

public class UISprite : MonoBehaviour
{
    public string spriteName = "";
}

public class UITexture : MonoBehaviour
{
    public Texture mainTexture;
}

public class UIButton : MonoBehaviour
{
}

// Plays the button's sound in NGUI; ButtonOnClick plays its own.
public class UIButtonSound : MonoBehaviour
{
}

public class UITweener : MonoBehaviour
{
    public float duration = 1f;
    public GameObject eventReceiver;
    public string callWhenFinished;
    float elapsed;

    public void Reset()
    {
        elapsed = 0f;
    }

    // Counts scaled time while enabled; at the end it disables itself and tells its receiver.
    protected void Update()
    {
        elapsed += Time.deltaTime;
        if (elapsed < duration) return;
        enabled = false;
        if (eventReceiver) eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
    }
}

public class TweenPosition : UITweener
{
}

public class TweenAlpha : UITweener
{
}

public class TweenScale : UITweener
{
}
