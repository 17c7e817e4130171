/*
 * Scene load and unload helpers. Awake replaces the current scene with the first scene from
 * SceneList for its settings. Restart unloads every scene after index 0, then a coroutine on
 * BaseManager loads the main scene additively. Unloading runs the stored callback once only the
 * first scene remains, and loading marks the world active once progress reaches 0.9.
 */
using System.Collections;
using UnityEngine ;
using UnityEngine.SceneManagement;

public class Loading : MonoBehaviour {
    public GameSettings gameSettings;
    public static System.Action unloadCallback;
    public static System.Action onLoadCallback;

    void Awake() {
        SceneManager.LoadScene(SceneList.GetScenes(gameSettings, true)[0]);
    }

    public static void Restart() {
        Restart(GameSettings.currentSettings);
    }

    public static void Restart(GameSettings gameSettings) {
        UnloadGame(null);
        LoadWorld();
    }

    public static void LoadWorld() {
        BaseManager.instance.StartCoroutine(LoadWorldAsync());
    }

    public static void LoadGameSync(string[] scenes) {
        for (int i = 0; i < scenes.Length; i++) {
            SceneManager.LoadScene(scenes[i], LoadSceneMode.Additive);
        }

        Time.timeScale = 1f;
    }

    public static void UnloadGame(System.Action callback = null) {
        BaseManager.gameWorldActive = false;
        Debug.Log("unloading. game world active false");
        int sceneCount = SceneManager.sceneCount;
        unloadCallback = callback;
        // The loop starts at 1, so the scene at index 0 stays loaded.
        for (int i = 1; i < sceneCount; i++) {
           SceneManager.UnloadSceneAsync(SceneManager.GetSceneAt(i)).completed += CheckIfUnloadingFinished;
        }

        Time.timeScale = 1f;
        Resources.UnloadUnusedAssets();
    }

    public static void CheckIfUnloadingFinished(AsyncOperation ao) {
        // Called as each unload completes. The callback runs only once the scene count is down to
        // 1.
        if (SceneManager.sceneCount == 1 && unloadCallback != null) {
            unloadCallback();
        }
    }

    public static IEnumerator LoadWorldAsync() {
        Debug.Log("trying to load");
        var operation = SceneManager.LoadSceneAsync(SceneList.mainScene, LoadSceneMode.Additive);
        bool finished = false;
        while (!finished) {
            yield return null;
            // Progress is checked once per frame after each yield, and 0.9 counts as loaded.
            if (operation.progress >= .9f) {
                Time.timeScale = 1f; 
                finished = true;
                BaseManager.gameWorldActive = true;
                Debug.Log("loading! game world active true");
            }
        }
    }
}
