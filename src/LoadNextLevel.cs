using UnityEngine;

/// <summary>
/// Loads the main scene from the start level.
/// </summary>
public class LoadNextLevel : MonoBehaviour {
	static public bool forceNoSplashScreenGUIDisplay = false;

	public Texture splashScreenTexture;
	public Texture whiteTexture;

	private void Awake()
	{
	}

    private void Start()
    {
       // Loads asynchronously, so the start level keeps running while MainScene loads.
       Application.LoadLevelAsync("MainScene");
    }
}
