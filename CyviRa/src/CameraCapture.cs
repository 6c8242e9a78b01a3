/*
 * Renders the attached camera into off-screen textures and saves the result as PNG files in a
 * CameraCapture folder under the data path, either as one square view or as a six-face strip. Both
 * capture methods set the camera to a 90 degree, 1:1 view so neighbouring faces meet edge to edge.
 * Each renders into a temporary RenderTexture that is also made active, so ReadPixels copies from
 * it, then clears the camera target and destroys the temporary textures. The shared fileCounter
 * numbers the outputs of both methods and grows by one after each write.
 */
using UnityEngine;

public class CameraCapture : MonoBehaviour
{
    /// <summary>
    /// Shared by both capture kinds; a name already on disk is replaced, since File.WriteAllBytes
    /// overwrites existing files.
    /// </summary>
    public int fileCounter = 1; //holder variable for tracking Number of screenshots in folder 
    public KeyCode screenshotKey = KeyCode.R;

    /// <summary>
    /// Pixel width and height of each rendered face; the 360 strip is six times this width.
    /// </summary>
    [SerializeField]
    private Vector2Int _size;
    private Camera _camera;
    /// <summary>
    /// Looks the Camera component up on first use and caches it, so Capture also works from the
    /// context menu without an initialization callback having run.
    /// </summary>
    private Camera Camera
    {
        get
        {
            if (_camera == null)
                _camera = GetComponent<Camera>();

            return _camera;
        }
    }

    /// <summary>
    /// LateUpdate runs after every Update of the frame, so the capture sees the scene as this frame
    /// leaves it.
    /// </summary>
    private void LateUpdate()
    {
        if (Input.GetKeyDown(screenshotKey))
            Capture();
    }

    [ContextMenu("Capture")]
    public void Capture()
    {
        Camera.fieldOfView = 90f;
        Camera.aspect = 1f;

        // A new render texture is made for each capture and destroyed after use.
        RenderTexture screenTexture = new RenderTexture(_size.x, _size.y, 16);
        Camera.targetTexture = screenTexture;
        RenderTexture.active = screenTexture;

        // Render draws once into targetTexture, and ReadPixels copies from RenderTexture.active,
        // which is why both were set to the same texture.
        Camera.Render();

        Texture2D renderedTexture = new Texture2D(_size.x, _size.y);
        renderedTexture.ReadPixels(new Rect(0, 0, _size.x, _size.y), 0, 0);
        renderedTexture.Apply();

        byte[] byteArray = renderedTexture.EncodeToPNG();
        // Writes under the project data folder, creating the CameraCapture folder when missing.
        System.IO.Directory.CreateDirectory(Application.dataPath + "/CameraCapture");
        System.IO.File.WriteAllBytes(Application.dataPath + "/CameraCapture/ScreenshotSplit" + fileCounter + ".png", byteArray);

        // Clearing the target sends the camera back to the screen, and active is cleared before
        // the texture it points to is destroyed.
        Camera.targetTexture = null;
        RenderTexture.active = null;
        Destroy(screenTexture);
        Destroy(renderedTexture);

        fileCounter += 1;
    }

    [ContextMenu("Capture 360")]
    public void Capture360()
    {
        Camera.fieldOfView = 90f;
        Camera.aspect = 1f;

        // Strip layout: columns 0 to 3 hold yaw 0, 90, 180 and 270, column 4 the upward view and
        // column 5 the downward view. With _size 512x512 the PNG is 3072x512, and the yaw 180 face
        // fills x 1024 to 1535.
        Texture2D tex = new Texture2D(6 * _size.x, _size.y, TextureFormat.RGB24, false);

        for (int i = 0; i < 4; i++)
        {
            // This sets the world rotation, so any parent rotation is ignored for these four
            // faces.
            transform.rotation = Quaternion.Euler(0, i * 90, 0);

            RenderTexture screenTexture = new RenderTexture(_size.x, _size.y, 16);
            Camera.targetTexture = screenTexture;
            RenderTexture.active = screenTexture;

            Camera.Render();

            Texture2D renderedTexture = new Texture2D(_size.x, _size.y);

            renderedTexture.ReadPixels(new Rect(0, 0, _size.x, _size.y), 0, 0);
            renderedTexture.Apply();

            for (int x = 0; x < _size.x; x++)
            {
                for (int y = 0; y < _size.y; y++)
                {
                    tex.SetPixel(x + i * _size.x, y, renderedTexture.GetPixel(x, y));
                }
            }
            Destroy(screenTexture);
            Destroy(renderedTexture);
        }

        transform.rotation = Quaternion.identity;

        RenderTexture fromAboveTexture = new RenderTexture(_size.x, _size.y, 16);
        Camera.targetTexture = fromAboveTexture;
        RenderTexture.active = fromAboveTexture;

        // In Unity a negative X rotation pitches the view upward; it only has to be set before
        // Render.
        transform.localRotation = Quaternion.Euler(-90, 0, 0);

        Camera.Render();

        Texture2D renderedTextureAbove = new Texture2D(_size.x, _size.y);
        renderedTextureAbove.ReadPixels(new Rect(0, 0, _size.x, _size.y), 0, 0);
        renderedTextureAbove.Apply();

        for (int x = 0; x < _size.x; x++)
        {
            for (int y = 0; y < _size.y; y++)
            {
                tex.SetPixel(x + 4 * _size.x, y, renderedTextureAbove.GetPixel(x, y));
            }
        }

        // The downward face renders into fromAboveTexture, which is still active, so ReadPixels
        // below reads the new image.
        transform.localRotation = Quaternion.Euler(90, 0, 0);

        Camera.Render();

        Texture2D renderedTextureBelow = new Texture2D(_size.x, _size.y);
        renderedTextureBelow.ReadPixels(new Rect(0, 0, _size.x, _size.y), 0, 0);
        renderedTextureBelow.Apply();

        for (int x = 0; x < _size.x; x++)
        {
            for (int y = 0; y < _size.y; y++)
            {
                tex.SetPixel(x + 5 * _size.x, y, renderedTextureBelow.GetPixel(x, y));
            }
        }
        tex.Apply();

        byte[] byteArray = tex.EncodeToPNG();
        System.IO.Directory.CreateDirectory(Application.dataPath + "/CameraCapture");
        System.IO.File.WriteAllBytes(Application.dataPath + "/CameraCapture/Screenshot360" + fileCounter + ".png", byteArray);

        Camera.targetTexture = null;
        RenderTexture.active = null;
        Destroy(fromAboveTexture);
        Destroy(renderedTextureAbove);
        Destroy(renderedTextureBelow);
        Destroy(tex);

        fileCounter += 1;
    }
}
