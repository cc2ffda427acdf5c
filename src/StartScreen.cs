/*
 * Title screen drawing a full-screen texture; a left click loads the Farm level and Escape quits.
 */
using UnityEngine;

public class StartScreen : MonoBehaviour
{
	public Texture2D ScreenThing;
	void Start () {
	
	}
	
	void Update () {
		if (Input.GetMouseButtonDown(0))
		{
			Application.LoadLevel("Farm");
		}

		if (Input.GetKeyDown(KeyCode.Escape))
		{
			Application.Quit();
		}
	}

	void OnGUI()
	{
		GUI.DrawTexture(new Rect(0,0,Screen.width, Screen.height), ScreenThing);
	}
}
