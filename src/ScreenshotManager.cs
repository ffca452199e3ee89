/*
 * Generates labelled training crops. The scene stays paused until StartGrabbing reads the UI
 * fields. It then runs at 30× speed, and after each camera render it cuts a randomly offset square
 * around the ball and saves it as a PNG. Each file's name holds the ball's position within the
 * crop as fractions. Capture stops and the scene pauses again once captureCountTarget images are
 * saved.
 */
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using Random = UnityEngine.Random;

public class ScreenshotManager : MonoBehaviour
{
    public string saveFilePath;
    public Vector2Int resolution;
    public float randomness;
    public Transform ball;
    public Texture2D dataTexture;

    Camera mainCamera;
    public int captureCount;
    public int captureCountTarget;

    public InputField cameraResInputField;
    public InputField captureResInputField;
    public InputField captureCountInputField;
    public InputField savePathInputField;

    public bool grab;

    // Start is called before the first frame update
    void Start()
    {
        mainCamera = Camera.main;
        captureCount = 0;
        // Time scale 0 freezes physics until capture starts.
        Time.timeScale = 0;
    }

    public void StartGrabbing()
    {
        int val = int.Parse(cameraResInputField.text);
        Screen.SetResolution(val, val, false, 800);

        val = int.Parse(captureResInputField.text);
        resolution.Set(val, val);
        dataTexture = new Texture2D(resolution.x, resolution.y, TextureFormat.RGB24, false);

        captureCountTarget = int.Parse(captureCountInputField.text);

        saveFilePath = savePathInputField.text;
        Directory.CreateDirectory(saveFilePath + "/GeneratedFrames/"); 

        Debug.Log("Screen save path: " + saveFilePath);

        // Hiding the canvas keeps the input form out of the captured frames.
        cameraResInputField.GetComponentInParent<Canvas>().enabled = false;

        Time.timeScale = 30;
        grab = true;
    }

    /// <summary>
    /// OnPostRender fires only on a component attached to a rendering camera, once per rendered
    /// frame.
    /// </summary>
    private void OnPostRender()
    {
        if(grab)
        {
            GrabScreenshot();
            captureCount++;
            if (captureCount >= captureCountTarget)
            {
                grab = false;

                Time.timeScale = 0;
            }
        }
    }

    public void GrabScreenshot()
    {
        Vector2 pos = mainCamera.WorldToScreenPoint(ball.position);
        // Converts the bottom-origin screen y to a top-origin y for the crop maths.
        pos.y = Screen.height - pos.y;

        // The crop starts centred on the ball and shifts by up to ±randomness × resolution; for a
        // 64-pixel crop with randomness 0.25 that is up to 16 pixels.
        Vector2Int rectPos = new Vector2Int(Mathf.RoundToInt(pos.x-resolution.x/2 + Random.Range(-1, 1f) * randomness * resolution.x), Mathf.RoundToInt(pos.y-resolution.y/2 + Random.Range(-1, 1f) * randomness * resolution.y));
        // The clamp keeps the whole crop on screen, so near an edge the ball moves off-centre
        // instead.
        rectPos.x = Mathf.Clamp(rectPos.x, 0, Screen.width-resolution.x-1);
        rectPos.y = Mathf.Clamp(rectPos.y, 0, Screen.height-resolution.y-1);

        // ReadPixels counts rows from the bottom, so the top-origin crop is flipped back.
        dataTexture.ReadPixels(new Rect(rectPos.x, Screen.height - rectPos.y - resolution.y, resolution.x, resolution.y), 0, 0);
        dataTexture.Apply();

        // Example: a ball at x = 400 and a crop at 370 with width 64 give 0.46875.
        float xPos = (pos.x - rectPos.x) / resolution.x;
        float yPos = (pos.y - rectPos.y) / resolution.y;

        // The file is named like "(0.46875; 0.5; ).png".
        SaveScreenshot("(" + xPos + "; "+ yPos + "; "+ ")");
    }

    private void SaveScreenshot(string name)
    {
        byte[] bytes = dataTexture.EncodeToPNG();
        File.WriteAllBytes(saveFilePath+"/GeneratedFrames/" + name + ".png", bytes);
    }
}
