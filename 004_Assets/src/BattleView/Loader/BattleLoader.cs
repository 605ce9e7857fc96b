/*
 * Runs battle scene start-up as one coroutine started from Start. It loads the map level
 * additively and waits for it, copies the HUD and flyout text manager under the UI root, loads the
 * camera, input and battlefield visuals, then waits for the runner's own loading coroutine.
 * FinishedLoading is false from the first step until the runner has loaded and the music has
 * switched, so other code can poll it to learn when the battle is ready.
 */
using System.Collections;

using UnityEngine;


using BattleExtension.Enumerations;
using Audio;
using BattleInfoText;

namespace BattleView.Loader
{
	public class BattleLoader : MonoBehaviour
	{
		public CameraLoader cameraLoader;
		public UserInput userInput;
		public BattlefieldVisualsLoader visualsLoader;
		public BattleRunnerView runner;
		public BattleHud battleHudPrefab;
		public FlyoutTextManager flyoutTextManagerPrefab;
		public BITSystem bitSystemPrefab;
		public MapConfiguration mapConfig;
		public TimerController timerController;
		public LineRendererController lineRenderer;
		
		public bool FinishedLoading { get; private set; }

		public void Awake()
		{
		}

		public void Start()
		{
			StartCoroutine(LoadScene());
		}

		private IEnumerator LoadScene()
		{
			FinishedLoading = false;
			
			var metaGameContext = GameObject.FindObjectOfType<MetaGameBattleContext>();
			// The MapConfiguration found in the scene here supplies the map name, continent,
			// material swap and terrain below, not the public field of the same name.
			var mapConfig = GameObject.FindObjectOfType<MapConfiguration>();

			ResourcesManager.Instance.LoadLevelAdditive(mapConfig.MapName);

			// The loop checks once per frame, so the scene is marked active only after the
			// additive load has finished.
			while (ResourcesManager.Instance.IsLoadingLevel())
			{
				yield return null;
			}

			ResourcesManager.Instance.SetSceneActive(mapConfig.MapName);
			var battleHud = battleHudPrefab.DuplicateIntoUIRoot();
			
			var flyoutTextManager = UiUtils.DuplicateIntoUIRoot(flyoutTextManagerPrefab);
			flyoutTextManager._timerController = timerController;

			cameraLoader.Load ();
			userInput.Load ();
			visualsLoader.Load(mapConfig.ContinentId, mapConfig.MapName, mapConfig.MaterialSwapId, timerController);

			var config = GameObject.FindObjectOfType<BattleDefinition>();

			var battleEndBehaviour = GameObject.FindObjectOfType<UnityBattleEndBehaviour>();

			var battleContextHud = UiUtils.DuplicateIntoUIRoot(metaGameContext.Hud);
			// The context's Hud now points at the copy under the UI root, so runner.Load, which
			// receives this context, sees the active copy and not the prefab.
			metaGameContext.Hud = battleContextHud;
			battleContextHud.gameObject.SetActive(true);
			
			battleEndBehaviour.Setup(timerController);

			// The BattleDefinition is optional; when the scene has none, the runner keeps whatever
			// definition it already holds.
			if (config != null) {
				runner.BattleDefinition = config;
			}

			var bitSystem = GameLoader.InstantiatePrefab<BITSystem>(
				bitSystemPrefab.gameObject, runner.gameObject.transform);
			// Yielding on the nested coroutine holds back the music switch and FinishedLoading
			// until runner.Load has completed.
			yield return StartCoroutine(
				runner.Load(battleHud, metaGameContext, lineRenderer, battleEndBehaviour, mapConfig.MapName, mapConfig.TerrainType, bitSystem));

			if(MusicController.Instance != null)
				MusicController.Instance.SwitchToBattle();

			FinishedLoading = true;
			
		}
	}
}
