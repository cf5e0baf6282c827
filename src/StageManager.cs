/*
 * Builds the battle stage during the scene's asynchronous initialization. It maps the chosen world
 * and stage index to an environment id, then loads the environment prefab and the world's spawn
 * circle prefab one after the other through AssetLoader. Each is instantiated under its parent
 * transform, and InitEnd is called once both exist.
 */
using System.Collections;
using System.Collections.Generic;
using WelviLio.Game.AssetLoader;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class StageManager : SceneCoreObject {
	public int world = 0;
	public int stageInfo = 0;
	[SerializeField] int[] World1StageId = default;
	[SerializeField] int[] World2StageId = default;
	[SerializeField] int[] World3StageId = default;
	[SerializeField] int[] World4StageId = default;
	[SerializeField] int[] World5StageId = default;
	// Order of Stage info.
	// 0 = 1-1, 1 = 1-2, 2 = 1-3, 3 = Boss 1, 4 = 2-1, 5 = 2-2, 6 = 2-3, 7 = Boss 2, 8 = 3-1, 9 = 3-2, 10 = 3-3, 11 = Boss 3, ...

	[Space(10)][Header("References")]
	[SerializeField] Transform spawnCircleParent = default;
	[SerializeField] Transform stageParent = default;


	// Initialize this room
	protected override IEnumerator InitializeAsyncRoutine() {
		world = SaveDataManagerN.instance.saveData.battleWorldChosen;
		stageInfo = Statics.selectedStageDetail.indexInWorld;


		// Stays -1 for a world outside 0 to 4, which yields an asset name ending in "_env_-1".
		int envStageId = -1;
		switch (world) {
			case 0:
				// stageInfo indexes the per-world array, so each array needs an entry for every
				// stage index of its world.
				envStageId = World1StageId[stageInfo];
				break;
			case 1:
				envStageId = World2StageId[stageInfo];
				break;
			case 2:
				envStageId = World3StageId[stageInfo];
				break;
			case 3:
				envStageId = World4StageId[stageInfo];
				break;
			case 4:
				envStageId = World5StageId[stageInfo];
				break;
		}

		// World 1 with id 7 loads asset "world_1_env_7" from
		// "gameplay/prefabs/environment/world_1".
		AssetLoadRequest loadReq = AssetLoader.Instance.LoadAsset("gameplay/prefabs/environment/world_" + world, "world_" + world + "_env_" + envStageId);
		// Waits for the load to finish, because loadedAsset is read on the next line.
		yield return loadReq.loadRoutine;
		GameObject envInst = Instantiate((GameObject)loadReq.loadedAsset);
		envInst.SetActive(true);
		// Passing false keeps the prefab's local position, rotation and scale relative to
		// stageParent.
		envInst.transform.SetParent(stageParent, false);


		loadReq = AssetLoader.Instance.LoadAsset("gameplay/prefabs/spawncircle", "sc_world_" + world);
		yield return loadReq.loadRoutine;
		GameObject spawnInst = Instantiate((GameObject)loadReq.loadedAsset);
		spawnInst.SetActive(true);
		spawnInst.transform.SetParent(spawnCircleParent, false);

		InitEnd();
	}
}
