/*
 * Renders the child camera into an offscreen texture and writes the pixels to a file as raw bytes,
 * PNG, JPG or PPM. CaptureScreenShot creates the render texture and a readable Texture2D lazily at
 * captureWidth by captureHeight, renders, copies the pixels and encodes them on the main thread,
 * then writes the file on a background thread. In play mode, Start calls CaptureAllProps and then
 * destroys its own game object.
 */
using UnityEngine;

public class IdealStudio : MonoBehaviour
{
	Rect rect;
	RenderTexture renderTexture;
	Texture2D screenShot;
	Imagines imagines;
	Camera myCamera;
	public int captureWidth = 400;
	public int captureHeight = 400;
	public enum Format { RAW, JPG, PNG, PPM };
	public Format format = Format.PNG;
	// Use this for initialization
	void Start()
	{
		myCamera = GetComponentInChildren<Camera>();
		imagines = GetComponent<Imagines>();
		if (Application.isPlaying)
		{
			CaptureAllProps();
			Destroy(gameObject);
		}
	}
	public void CaptureAllProps()
	{
	}
	public void CaptureScreenShot(string filename, bool keepTextureObject)
	{
		// The textures are reused across calls until DropTextureObject clears them, so a change to
		// captureWidth or captureHeight between kept captures has no effect.
		if (renderTexture == null)
		{
			rect = new Rect(0, 0, captureWidth, captureHeight);
			renderTexture = new RenderTexture(captureWidth, captureHeight, 24);
			screenShot = new Texture2D(captureWidth, captureHeight, TextureFormat.RGB24, false);
		}
		Camera camera = myCamera;
		camera.targetTexture = renderTexture;
		camera.Render();
		// ReadPixels reads from the active render texture, so that texture must be bound before
		// the read, and both bindings are reset afterwards.
		RenderTexture.active = renderTexture;
		screenShot.ReadPixels(rect, 0, 0);
		camera.targetTexture = null;
		RenderTexture.active = null;
		byte[] fileHeader = null;
		byte[] fileData = null;
		if (format == Format.RAW)
		{
			fileData = screenShot.GetRawTextureData();
		}
		else if (format == Format.PNG)
		{
			fileData = screenShot.EncodeToPNG();
		}
		else if (format == Format.JPG)
		{
			fileData = screenShot.EncodeToJPG();
		}
		else
		{
			// The P6 header gives width, height and a maximum value of 255, followed by RGB24
			// bytes at 3 per pixel, e.g. 400 by 400 gives 480000 bytes.
			string headerStr = string.Format("P6\n{0} {1}\n255\n", rect.width, rect.height);
			fileHeader = System.Text.Encoding.ASCII.GetBytes(headerStr);
			fileData = screenShot.GetRawTextureData();
		}
		(new System.Threading.Thread(() =>
		{
			var f = System.IO.File.Create(filename);
			if (fileHeader != null)
			{
				f.Write(fileHeader, 0, fileHeader.Length);
			}
			f.Write(fileData, 0, fileData.Length);
			f.Close();
			Debug.Log(string.Format("Wrote screenshot {0} of size {1}", filename, fileData.Length));
		})).Start();
		if (!keepTextureObject)
		{
			DropTextureObject();
		}

	}
	void DropTextureObject()
	{
		DestroyImmediate(renderTexture);
		renderTexture = null;
		screenShot = null;
	}
}
