/*
 * Shows a camera's view through a texture built from another render target instead of the camera's
 * own scene. Start sets the culling mask to zero, so the camera draws only its skybox clear.
 * Assigning renderTexture copies the screenRect area of the given texture into a screen-sized
 * Texture2D and blacks out the rest. OnRenderImage then blits that texture to the output, through
 * mMaterial when it is set, as long as mLevel and renderTexture are both non-null; otherwise the
 * source image passes through.
 */
using UnityEngine;

public class CameraLevel : MonoBehaviour
{
    public LevelBase mLevel;
    public Material mMaterial;

    Texture2D drawTexture;
    /// <summary>
    /// This is the kept area in pixels of the source target, with edges floored to whole pixels;
    /// everything outside it in drawTexture becomes black.
    /// </summary>
    public Rect screenRect;

    void Start()
    {
        camera.clearFlags = CameraClearFlags.Skybox;
        camera.cullingMask = 0;

        drawTexture = new Texture2D(Screen.width, Screen.height);
    }

    void Update()
    {
        
    }

    RenderTexture _renderTexture;
	public RenderTexture renderTexture {
		get
        {
            return _renderTexture;
		}
		set {
			_renderTexture = value;

            if (value == null || drawTexture == null)
            {
                return;
            }

            // The source becomes the active render target because ReadPixels reads from the active
            // target; the previous target is restored at the end.
            RenderTexture backup = RenderTexture.active;
            RenderTexture.active = renderTexture;

			int iStartHeight = Mathf.FloorToInt(screenRect.y);
			int iStartWidth = Mathf.FloorToInt(screenRect.x);
			int iEndHeight = Mathf.FloorToInt(screenRect.y + screenRect.height);
			int iEndWidth = Mathf.FloorToInt(screenRect.x + screenRect.width);
			
			// Y first
            int iArraySize = 1;
            Color[] arrayColor = null;
			// Example: with a 1024x768 texture and screenRect (100, 50, 800, 600), the bottom 50
			// rows and the top 118 rows (from row 650) turn black, then the left 100 and right 124
			// columns, leaving only the 800x600 copy area.
			if (iStartHeight > 0)
			{
                iArraySize = iStartHeight * drawTexture.width;
                arrayColor = new Color[iArraySize];
                for (int i = 0; i < iArraySize; ++i)
                {
                    arrayColor[i] = Color.black;
                }

                drawTexture.SetPixels(0, 0, drawTexture.width, iStartHeight, arrayColor);
            }

			if (iEndHeight < drawTexture.height)
			{
                iArraySize = drawTexture.width * (drawTexture.height - iEndHeight);
                // One color array is shared by the four strips and is reallocated only when a
                // strip needs more pixels than it holds.
                if (arrayColor == null || iArraySize > arrayColor.Length)
                {
                    arrayColor = new Color[iArraySize];
                }

                for (int i = 0; i < iArraySize; ++i)
                {
                    arrayColor[i] = Color.black;
                }

                drawTexture.SetPixels(0, iEndHeight, drawTexture.width, drawTexture.height - iEndHeight, arrayColor);
            }

			// X now
			if (iStartWidth > 0)
			{
                iArraySize = drawTexture.height * iStartWidth;
                if (arrayColor == null || iArraySize > arrayColor.Length)
                {
                    arrayColor = new Color[iArraySize];
                }

                for (int i = 0; i < iArraySize; ++i)
                {
                    arrayColor[i] = Color.black;
                }

                drawTexture.SetPixels(0, 0, iStartWidth, drawTexture.height, arrayColor);
            }

			if (iEndWidth < drawTexture.width)
			{
                iArraySize = (drawTexture.width - iEndWidth) * drawTexture.height;
                if (arrayColor == null || iArraySize > arrayColor.Length)
                {
                    arrayColor = new Color[iArraySize];
                }

                for (int i = 0; i < iArraySize; ++i)
                {
                    arrayColor[i] = Color.black;
                }

                drawTexture.SetPixels(iEndWidth, 0, drawTexture.width - iEndWidth, drawTexture.height, arrayColor);
            }

            // Copies the kept area from the active target to the same offset in drawTexture; Apply
            // uploads the changed pixels so the blit in OnRenderImage sees them.
            drawTexture.ReadPixels(screenRect, iStartWidth, iStartHeight);
            drawTexture.Apply();

            RenderTexture.active = backup;
		}
	}

	public void SetFOV(float fov)
	{
		camera.fieldOfView = fov;
    }

	public void SetSize(float size)
	{
		camera.orthographicSize = size;
	}

	void OnRenderImage(RenderTexture src, RenderTexture dest)
	{
        if (mLevel != null && renderTexture != null)
		{
            if (mMaterial != null)
            {
                Graphics.Blit(drawTexture, dest, mMaterial);
            }
            else
            {
                Graphics.Blit(drawTexture, dest);
            }
		}
		else
		{
			Graphics.Blit(src, dest);
		}
	}
}
