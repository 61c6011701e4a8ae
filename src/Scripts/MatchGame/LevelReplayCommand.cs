/*
 * Restarts the current level by reloading the match-game scene. Execute reloads the level config
 * for the same level number and test group, then unloads the scene. Each scene handler
 * unsubscribes itself and subscribes the next one, so the chain runs once: unload, load through
 * MatchGameRoot, activate the new scene and dismiss popups.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public sealed class LevelReplayCommand : MatchGameCommand {

	[Inject]	public	PopupDismissCommand popupDismissCommand			{	get ; set ;	}

	public		override	void	Execute() {
		Scene scene = SceneManager.GetActiveScene() ;
		if(scene.name == "match-game") {
			HDGlobal.LevelConfig.Load( HDGlobal.LevelConfig.Data.levelNumber, player.GetTestGroup() ) ;
			SceneManager.sceneUnloaded += onSceneUnloaded ;
			SceneManager.UnloadSceneAsync( scene ) ;
		}
	}

	void		onSceneUnloaded(	Scene		scene			) {
		SceneManager.sceneUnloaded		-= onSceneUnloaded ;
		SceneManager.sceneLoaded		+= onSceneLoaded ;
		MatchGameRoot.LoadScene() ;
	}

	void		onSceneLoaded(		Scene		scene, LoadSceneMode mode) {
		SceneManager.sceneLoaded		-= onSceneLoaded ;

		if(scene.name == "match-game") {
			GameObject go = GameObject.Find("Context View") ;
			if(go) {
				HDRoomRoot room = go.GetComponent<HDRoomRoot>() ;
				if(room != null) {
					room.StartCoroutine(	setActiveScene( scene )	) ;
				}
			}
			popupDismissCommand.Execute( true ) ;
		}
	}
	
	IEnumerator	setActiveScene(		Scene scene						) {
		// Activation waits for the end of the frame and runs as a coroutine on the HDRoomRoot
		// found in the new scene.
		yield return new WaitForEndOfFrame() ;
		SceneManager.SetActiveScene(	scene							) ;
	}
}
