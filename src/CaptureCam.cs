using System.IO;
using UnityEngine;
using UnityEngine.UI;

//this class captures the camera into a renderTexture, encodes it to png and writes the file
public class CaptureCam : MonoBehaviour
{

    public static CaptureCam Instance = null;
    public Camera cameraComponent;//the assigned camera

    private RenderTexture rt; // a global rendertexture

    public bool debugFollow = false;


    //capture size, taken from the screen size on each Capture()
    private int captureWidth;
    private int captureHeight;

    private Texture2D pola;
    private Sprite photo; // the last photo shown, freed when the next one replaces it
    private const float polaroidScale = 0.33f;

    protected static bool hasInit = false;
    


    void Awake()
    {
        //this way you can access in a way that is similar to single patttern~
        Instance = this;
        // hasInit is static, so old png files are deleted only once per app run, not each time
        // this component wakes again on a scene reload.
        if(!hasInit){
            hasInit = true;
            deleteImage(Application.persistentDataPath);
        }
    }

    //this function capture camera into renderTexture
    public void Capture()
    {
        //assgin new targetTexture
        captureWidth = Screen.width;
        captureHeight = Screen.height;

        // The size is read from the screen at capture time. The 24-bit depth buffer lets the
        // camera render with depth testing into the texture. The last capture's texture is freed
        // first, so repeated captures keep one.
        if (rt != null)
        {
            Destroy(rt);
        }
        rt = new RenderTexture(captureWidth, captureHeight, 24);
        //render the results into the texture
        cameraComponent.targetTexture = rt;
        //invoke its render
        cameraComponent.Render();
        cameraComponent.targetTexture = null;

    }

    //Write the render texture into a png file and show it on the given image
    public void WriteCapture(string fileName, Image polaroidRenderer)
    {
        // Without a prior Capture(), rt is null and nothing is written or shown.
        if (rt != null)
        {
            //create a Tex2d
            Texture2D t = new Texture2D(captureWidth, captureHeight, TextureFormat.RGB24, false);
            //switch current render target from defaultframebuffer to rendertexture,or the reading of pixels
            //would undergo an error: with the result that the content of pixels is the same as the cleaning color~
            RenderTexture.active = rt;
            t.ReadPixels(new Rect(0, 0, captureWidth, captureHeight), 0, 0);
            //disable the target texture
            cameraComponent.targetTexture = null;
            //recover to default frame buffer
            RenderTexture.active = null;
            //save as png....
            byte[] bytes = t.EncodeToPNG();
            // Captures go into the same folder that Awake clears of .png files, so they last only
            // until the next launch.
            string path = Path.Combine(Application.persistentDataPath, fileName);
            Debug.Log("CaptureCam.WriteCapture:" + fileName + " path:" + path);
            File.WriteAllBytes(path, bytes);
            // EncodeToPNG reads the CPU-side pixels, so the file is correct before this. The
            // sprite needs the GPU upload.
            t.Apply();
            // The last photo's sprite and texture are freed as this one takes their place.
            if (photo != null)
            {
                Destroy(photo.texture);
                Destroy(photo);
            }
            photo = Sprite.Create(t, new Rect(0, 0, captureWidth, captureHeight), new Vector2(0.5f,0.5f));
            polaroidRenderer.sprite = photo;
        }
    }

    private void deleteImage(string srcFolder)
    {
        DirectoryInfo destFolder = new DirectoryInfo(srcFolder);
        FileInfo[] files = destFolder.GetFiles();

        foreach (FileInfo file in files)
        {
            // Extension includes the dot and the match is case-sensitive, so ".PNG" files are
            // kept.
            if (file.Extension == ".png")
            {
                file.Delete();
            }
        }
    }

}
