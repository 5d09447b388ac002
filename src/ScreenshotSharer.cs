using UnityEngine;

/// <summary>
/// Takes the screenshot that the results screen saves and shows on its share card.
/// </summary>
public class ScreenshotSharer : MonoBehaviour
{
    public static ScreenshotSharer Instance;

    void Awake()
    {
        Instance = this;
    }

    Texture2D texture;

    // One texture is filled again for each screenshot, so none is left behind.
    public Texture2D GetScreenshotTexture()
    {
        if (texture == null)
        {
            texture = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
        }
        texture.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
        texture.Apply();
        return texture;
    }
}
