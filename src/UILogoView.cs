/*
 * Logo screen that loads the "Intro" scene 0.1 seconds after it starts, using Invoke with the
 * method name.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

//--------------------------------------------------------------------------------------------------
public class UILogoView : UIBaseView
{
	public static UILogoView active;
	void Awake() { active = this; }
	void Start() { Invoke ("GoToLoginView", 0.1f); }
	void GoToLoginView() { SceneManager.LoadScene ("Intro"); }
}
