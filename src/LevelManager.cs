/*
 * Thin wrappers over Unity scene loading, quitting and clearing PlayerPrefs; the next level is the
 * active build index plus one.
 */
using UnityEngine;
using UnityEngine.SceneManagement;


public class LevelManager : MonoBehaviour {
	
	public void LoadLevel(string name){
		SceneManager.LoadScene(name);
	}
	
	public void QuitRequest(){
		Application.Quit ();
	}

	public void LoadNextLevel() {
		SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
	}

	public void ResetSavedSettings() {
		PlayerPrefs.DeleteAll();
	}
}
