/*
 * Scene loading for UI buttons: each call first plays the click sound from a SettingsManager on
 * the same GameObject, then reloads the active scene or loads a named one.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SwitchSceneCS : MonoBehaviour {

    SettingsManager settingMngr;
    string levelName;

    void Start()
    {
        settingMngr = GetComponent<SettingsManager>();
    }

    public void LoadCurrentScene()
    {
        settingMngr.BtnClickSnd();
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    public void LoadLevel(string str)
    {
        settingMngr.BtnClickSnd();
        // Kept in a field because Invoke calls LoadScene by name and cannot pass it arguments.
        levelName = str;
        Invoke("LoadScene", 0.3f);
    }

    void LoadScene()
    {
        SceneManager.LoadScene(levelName);
    }
}
