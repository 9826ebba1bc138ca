using UnityEngine;

/// <summary>
/// Photo mode as the save menu sees it: whether it is on, and the render texture a photo is taken into.
/// </summary>
public class PhotoModeManager
{
	public static PhotoModeManager Instance => SingletonManager.Get<PhotoModeManager>();

	public RenderTexture _renderTexture;

	public bool UsingPhotoMode => UIManager.Instance != null && UIManager.Instance.PhotoModeMenu != null && UIManager.Instance.PhotoModeMenu.Active;

	// The main camera renders the photo into the render texture.
	public void ActuallyDoScreenshotInRenderTexture()
	{
		if (_renderTexture == null)
			_renderTexture = new RenderTexture(Screen.width, Screen.height, 24);
		Camera camera = Camera.main;
		if (camera == null)
			return;
		camera.targetTexture = _renderTexture;
		camera.Render();
		camera.targetTexture = null;
	}

	public void TurnOffAndClearRenderTexture()
	{
		if (_renderTexture == null)
			return;
		_renderTexture.Release();
		_renderTexture = null;
	}
}
