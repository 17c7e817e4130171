/*
 * At start, shows the main menu unless the main scene is already loaded, in which case it jumps
 * straight there.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MainMenuActivator : MonoBehaviour
{
	public Transform mainMenuTransform;
	
	public void Start()
	{
		Scene mainScene = SceneManager.GetSceneByPath(SceneList.mainScene);
		if(!mainScene.IsValid())
		{
			mainMenuTransform.gameObject.SetActive(true);
		}
		else
		{
			BaseMultiplayerManager.JumpToMainScene();
		}
	}
}
