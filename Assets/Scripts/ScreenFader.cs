using UnityEngine;

[System.Serializable]
	public class ScreenFader : MonoBehaviour {
	
	public float fadeSpeed = 1.5f;      // Speed that the screen fades to and from black.
	public bool gameEnded;
	private bool sceneStarting = true; // Whether or not the scene is still fading in.

	public virtual void Awake (){
		// Set the texture so that it is the the size of the screen and covers it.
		GetComponent<GUITexture>().pixelInset = new Rect(0f, 0f, Screen.width, Screen.height);
	}
	
	public virtual void Start() 
	{
		// Time.timeScale persists across scene loads, so it is reset here; at zero,
		// deltaTime-driven fades would never advance.
		Time.timeScale = 1.0f;
	}
	
	public virtual void Update()
	{
		// If the scene is starting...
		if(sceneStarting)
			// ... call the StartScene function.
			StartScene();
		// This keeps running every frame while gameEnded is set, until scene 0 loads.
		if(gameEnded)
			EndScene();
	}
	

	public virtual void FadeToClear ()
	{
		// Lerp the colour of the texture between itself and transparent.
		GetComponent<GUITexture>().color = Color.Lerp(GetComponent<GUITexture>().color, Color.clear, fadeSpeed * Time.deltaTime);
	}
	
	
	public virtual void FadeToBlack ()
	{
		// Lerp the colour of the texture between itself and black.
		GetComponent<GUITexture>().color = Color.Lerp(GetComponent<GUITexture>().color, Color.black, fadeSpeed * Time.deltaTime);
	}
	
	
	public virtual void StartScene ()
	{
		// Fade the texture to clear.
		FadeToClear();
		
		// If the texture is almost clear...
		if(GetComponent<GUITexture>().color.a <= 0.05f)
		{
			// ... set the colour to clear and disable the GUITexture.
			GetComponent<GUITexture>().color = Color.clear;
			// Disabling the texture stops it drawing once it is clear.
			GetComponent<GUITexture>().enabled = false;
			
			// The scene is no longer starting.
			sceneStarting = false;
		}
	}
	
	
	public virtual void EndScene ()
	{
		// Make sure the texture is enabled.
		GetComponent<GUITexture>().enabled = true;
		
		// Start fading towards black.
		FadeToBlack();
		
		// If the screen is almost black...
		if(GetComponent<GUITexture>().color.a >= 0.95f)
			// ... load the first scene.
			Application.LoadLevel(0);
	}
}
