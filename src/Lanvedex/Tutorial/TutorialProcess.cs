/*
 * Runs a scripted tutorial overlay across the menu and the battle scene as a chain of steps. A
 * public Show* method turns off input and calls ShowStep, which resets the overlay, raises the
 * blockout button and starts ShowStepCoroutine for one step. That step waits on menu, window,
 * round, battle or click events through small Wait* coroutines. It may place the pointer, cloud
 * and mask from a StepParam asset, and it then calls ShowStep for the next step. The last step of
 * a path calls StopTutorial, which restores music mute and input and stops all coroutines, and a
 * Complete or Skip method then raises its event.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Lanvedex.Game;
using Lanvedex.Game.Battle;
using Lanvedex.Window;
using Lanvedex.Menu;
using Lanvedex.UI;

namespace Lanvedex.Tutorial
{
	public class TutorialProcess : MonoBehaviour
	{
		/// <summary>
		/// Overlay canvas. Init sets its world camera; ShowStep sets its sortingOrder to
		/// underMainCanvasOrder, and the win and chest steps raise it to overMainCanvasOrder so the
		/// overlay sits above those windows.
		/// </summary>
		[SerializeField]
		private Canvas canvas;
		
		[SerializeField]
		private int underMainCanvasOrder;
		
		[SerializeField]
		private int overMainCanvasOrder;
		
		/// <summary>
		/// Full-screen button that is active during a step so taps land on the overlay. The "or
		/// seconds" and "or speaked" waits also use it as their tap target.
		/// </summary>
		[Space, SerializeField]
		private Button blockoutButton;
	
		[SerializeField]
		private GameObject mask;
		
		[SerializeField]
		private Pointer pointer;
		
		[SerializeField]
		private Cloud cloud;
		
		[SerializeField]
		private Character character;

		/// <summary>
		/// Holds the DataManager free chest info, which the first main step takes and replaces with
		/// null. Only SkipMainTutorial writes it back.
		/// </summary>
		private FreeChestInfo freeChestInfo;
		
		/// <summary>
		/// Filled lazily by GetGameProcess and GetBattleHandler and shared by all battle-scene
		/// steps.
		/// </summary>
		private GameProcess _gameProcess;
		private BattleHandler _battleHandler;
		
		/// <summary>
		/// Cell objects found by tag the first time a cell helper runs. FindGameObjectsWithTag
		/// returns only active objects, so caching them before any are hidden keeps the hidden
		/// cells reachable for EnableAllGameCell.
		/// </summary>
		private GameObject[] cellGOs;
		
		/// <summary>
		/// Each of these events is raised after StopTutorial has run, so handlers see input on and
		/// the overlay hidden.
		/// </summary>
		public event System.Action onMainTutorialSkipped;
		public event System.Action onMainTutorialCompleted;
		public event System.Action onEndHelpNewbieCompleted;
		public event System.Action onUpgradeShipCompleted;
		public event System.Action onChestWithSkinCompleted;
		
		/// <summary>
		/// Must run before any Show* call: it binds the canvas to the current camera and starts
		/// with every overlay object hidden.
		/// </summary>
		public void Init()
		{
			canvas.worldCamera = CameraController.Instance.CurrCamera;
			HideObjects();
		}

		/// <summary>
		/// Each Show* method turns off InputHandler and starts the chain at a different entry step;
		/// input comes back only through StopTutorial.
		/// </summary>
		public void ShowMainTutorial()
		{
			InputHandler.Enabled = false;
			ShowStep(E_StepType.WaitShowHomePage_ClickBattleOrSkipButton);
		}
		
		public void ShowHelpNewbie()
		{
			InputHandler.Enabled = false;
			ShowStep(E_StepType.WaitEndMainTuorial_SpeakHelpNewbie);
		}
		
		public void ShowEndHelpNewbie()
		{
			InputHandler.Enabled = false;
			ShowStep(E_StepType.WaitEndNewbieRank_SpeakEndHelpNewbie);
		}
		
		public void ShowUpgradeShip()
		{
			InputHandler.Enabled = false;
			ShowStep(E_StepType.WaitLossMatch_ClickGallaryShips);
		}

		public void ShowChestWithSkin()
		{
			InputHandler.Enabled = false;
			ShowStep(E_StepType.WaitOpenChestWithSkin_SpeakSkinInfo);
		}
		
		/// <summary>
		/// The free chest info is restored before StopTutorial so handlers of onMainTutorialSkipped
		/// see it in DataManager again.
		/// </summary>
		private void SkipMainTutorial()
		{
			DataManager.Instance.SetFreeChestInfo(freeChestInfo);
			StopTutorial();
			onMainTutorialSkipped?.Invoke();
		}
		
		private void CompleteMainTutorial()
		{
			StopTutorial();
			onMainTutorialCompleted?.Invoke();
		}
		
		private void CompleteEndHelpNewbie()
		{
			StopTutorial();
			onEndHelpNewbieCompleted?.Invoke();
		}
		
		private void CompleteUpgradeShip()
		{
			StopTutorial();
			onUpgradeShipCompleted?.Invoke();
		}

		private void CompleteChestWithSkin()
		{
			StopTutorial();
			onChestWithSkinCompleted?.Invoke();
		}

		/// <summary>
		/// StopAllCoroutines ends the running step and any Wait* coroutine it is blocked on. When
		/// this is called from inside a step, that step's code after its next yield never runs.
		/// </summary>
		private void StopTutorial()
		{
			HideObjects();
			AudioManager.Instance.SetMute(AudioManager.E_AudioChanel.Music, AppSettings.MusicMute);
			InputHandler.Enabled = true;
			StopAllCoroutines();
		}

		private void HideObjects()
		{
			blockoutButton.gameObject.SetActive(false);
			mask.SetActive(false);
			pointer.gameObject.SetActive(false);
			cloud.gameObject.SetActive(false);
			character.gameObject.SetActive(false);
		}
		
		/// <summary>
		/// Steps call this to move to the next step, so the new coroutine starts while the old one
		/// is still running; the old one then ends with yield break. StartCoroutine runs the new
		/// step up to its first yield before returning.
		/// </summary>
		private void ShowStep(E_StepType stepType)
		{
			HideObjects();
			
			blockoutButton.gameObject.SetActive(true);
			canvas.sortingOrder = underMainCanvasOrder;
			
			StartCoroutine(ShowStepCoroutine(stepType));
		}
		
		/// <summary>
		/// Loads the layout asset by the step's enum value; for example, a step whose value is 7
		/// loads "Tutorial/StepParams/StepParam_7". Resources.Load returns null for a missing
		/// asset, and the field reads below would then throw. The cloud and mask take their active
		/// state from the asset, while the pointer only gets its transform and ApplyState here.
		/// </summary>
		private void ApplyStepParam(E_StepType stepType)
		{
			StepParam stepParam = Resources.Load<StepParam>("Tutorial/StepParams/StepParam_" + (int)stepType);
			
			RectTransform pointerRect = (RectTransform)pointer.transform; 
			pointerRect.anchorMin = stepParam.pointerAnchorMin;
			pointerRect.anchorMax = stepParam.pointerAnchorMax;
			pointerRect.anchoredPosition = stepParam.pointerPosition;
			pointerRect.localEulerAngles = stepParam.pointerRotation;
			pointer.ApplyState(stepParam.pointerState);
					
			RectTransform cloudRect = (RectTransform)cloud.transform; 
			cloud.gameObject.SetActive(stepParam.cloudIsActive);
			cloudRect.anchorMin = stepParam.cloudAnchorMin;
			cloudRect.anchorMax = stepParam.cloudAnchorMax;			
			cloudRect.anchoredPosition = stepParam.cloudPosition;
			
			RectTransform maskRect = (RectTransform)mask.transform; 
			maskRect.gameObject.SetActive(stepParam.maskIsActive);
			maskRect.anchorMin = stepParam.maskAnchorMin;
			maskRect.anchorMax = stepParam.maskAnchorMax;
			maskRect.sizeDelta = stepParam.maskSize;			
			maskRect.anchoredPosition = stepParam.maskPosition;
		}

		/// <summary>
		/// Each case runs one step and, unless it ends a path, hands off to the next step through
		/// ShowStep.
		/// </summary>
		private IEnumerator ShowStepCoroutine(E_StepType stepType)
		{
			switch (stepType)
			{
				// Music is muted for the voice-over, and the blockout is lowered so the home page
				// can open normally. After HomePage reports it is shown, one extra frame passes
				// before the overlay blocks input again.
				case E_StepType.WaitShowHomePage_ClickBattleOrSkipButton:
					AudioManager.Instance.SetMute(AudioManager.E_AudioChanel.Music, true);
					
					blockoutButton.gameObject.SetActive(false);

					yield return WaitMenuPageShowed<HomePage>();
					yield return null;
					
					blockoutButton.gameObject.SetActive(true);

					// The free chest info is taken out of DataManager for the whole tutorial and
					// put back only by SkipMainTutorial.
					freeChestInfo = DataManager.Instance.FreeChestInfo;
					DataManager.Instance.SetFreeChestInfo(null);
					
					yield return WaitHomeAllWindowShowed();
					yield return WaitCharacterSpeak(E_ManPose.Pose_1, 
					                                Localization.Instance.Get("tutorial_step_" + (int)stepType),
					                                LocalizationResources.GetAudioClip("Tutorial_" + (int)stepType, AppSettings.Language));
					
					// Confirm window: OK just closes it and the tutorial goes on. Close hides it
					// and skips; StopAllCoroutines inside the skip then ends this coroutine while
					// it waits in the loop below.
					MessageWindow messageWindow = WindowManager.Instance.LoadWindow<MessageWindow>();					
					messageWindow.onOkButtonClicked += () => messageWindow.Hide(true);
					messageWindow.onCloseButtonClicked += () =>
					{
						messageWindow.Hide(true);
						SkipMainTutorial();
					};	
					messageWindow.Show(Localization.Instance.Get("window_confirm_title"),
					                   Localization.Instance.Get("window_confirm_tutorial_skip"),
					                   true);
						
					while(messageWindow.IsActive)
					{
						yield return null;
					}

					ApplyStepParam(stepType);
					
					// The attack button's own listeners are replaced by one that starts a tutorial
					// match and loads the game scene. WaitClickButton then adds a second listener,
					// so one click fires both. The next step waits for a round in the game scene,
					// so the chain goes on only if this object survives that scene load.
					Button battleButton = GameObject.Find("Canvas/HomePage/AttackButton").GetComponent<Button>();
					battleButton.onClick.RemoveAllListeners();
					battleButton.onClick.AddListener(() => 
					{
						AudioManager.Instance.PlaySound("Sounds/Click");
					
						DataManager.Instance.CreateTutorialMatch();
						SceneController.Instance.LoadScene(E_SceneBuildIndex.Game, true, false, true);
					});
					
					yield return WaitClickButton(battleButton);
					
					ShowStep(E_StepType.WaitStartRound_Collect3BladeChips);
					
					yield break;
				
				case E_StepType.WaitStartRound_Collect3BladeChips:
					yield return WaitGameRoundStarted();
					
					// Music, muted since the first step, goes back to the player's setting once
					// the battle round has started.
					AudioManager.Instance.SetMute(AudioManager.E_AudioChanel.Music, AppSettings.MusicMute);
					
					// The round timer is paused and every cell hidden during the speech. Then only
					// the cells at (5,4) and (6,4) are shown, so the player can only make that one
					// match.
					GetGameProcess().IsTimePause = true;
					DisableAllGameCell();
					
					yield return WaitCharacterSpeak(E_ManPose.Pose_2, 
					                                Localization.Instance.Get("tutorial_step_" + (int)stepType),
					                                LocalizationResources.GetAudioClip("Tutorial_" + (int)stepType, AppSettings.Language));
					
					ApplyStepParam(stepType);
					
					DisableAllGameCell(new List<Pos2>() {new Pos2(5, 4), new Pos2(6, 4)});
					yield return WaitGameChipMatchCollected();
	
					ShowStep(E_StepType.WaitStopAllChips_ShowAttackCounter);
					
					yield break;
				
				// Hides all cells and waits for the board to settle after the last match before
				// speaking.
				case E_StepType.WaitStopAllChips_ShowAttackCounter:
					GetGameProcess().IsTimePause = true;
					
					DisableAllGameCell();
					yield return WaitGameAllChipsStopped();
					
					yield return WaitCharacterSpeak(E_ManPose.Pose_3, 
					                                Localization.Instance.Get("tutorial_step_" + (int)stepType),
					                                LocalizationResources.GetAudioClip("Tutorial_" + (int)stepType, AppSettings.Language));
					
					ApplyStepParam(stepType);
					cloud.SetText(Localization.Instance.Get("tutorial_step_clode_" + (int)stepType));
						
					// Goes on after a tap on the blockout or after about three seconds, whichever
					// comes first.
					yield return WaitClickBlackoutButtonOrSeconds();
					
					ShowStep(E_StepType.Collect4CannonChips);
					
					yield break;
					
				// Same pattern as the blade chip step, with only cells (4,3) and (4,4) left
				// usable.
				case E_StepType.Collect4CannonChips:
					GetGameProcess().IsTimePause = true;
					
					DisableAllGameCell();
					yield return WaitCharacterSpeak(E_ManPose.Pose_2, 
					                                Localization.Instance.Get("tutorial_step_" + (int)stepType),
					                                LocalizationResources.GetAudioClip("Tutorial_" + (int)stepType, AppSettings.Language));
					ApplyStepParam(stepType);
					
					DisableAllGameCell(new List<Pos2>() {new Pos2(4, 3), new Pos2(4, 4)});
					yield return WaitGameChipMatchCollected();
					
					ShowStep(E_StepType.WaitStopAllChips_Collect3ShielChips);

					yield break;
					
				case E_StepType.WaitStopAllChips_Collect3ShielChips:
					GetGameProcess().IsTimePause = true;
					
					DisableAllGameCell();
					yield return WaitGameAllChipsStopped();
					
					yield return WaitCharacterSpeak(E_ManPose.Pose_3, 
					                                Localization.Instance.Get("tutorial_step_" + (int)stepType),
					                                LocalizationResources.GetAudioClip("Tutorial_" + (int)stepType, AppSettings.Language));
					
					ApplyStepParam(stepType);
					
					// Leaves only cells (3,3) and (4,3) usable for the shield match.
					DisableAllGameCell(new List<Pos2>() {new Pos2(3, 3), new Pos2(4, 3)});
					yield return WaitGameChipMatchCollected();
					
					ShowStep(E_StepType.WaitStopAllChips_ShowLakyChip);
					
					yield break;
					
				case E_StepType.WaitStopAllChips_ShowLakyChip:
					GetGameProcess().IsTimePause = true;
					
					DisableAllGameCell();
					yield return WaitGameAllChipsStopped();
					
					yield return WaitCharacterSpeak(E_ManPose.Pose_1, 
					                                Localization.Instance.Get("tutorial_step_" + (int)stepType),
					                                LocalizationResources.GetAudioClip("Tutorial_" + (int)stepType, AppSettings.Language));
					
					ApplyStepParam(stepType);
					cloud.SetText(Localization.Instance.Get("tutorial_step_clode_" + (int)stepType));
						
					yield return WaitClickBlackoutButtonOrSeconds();
					
					// The timer and all cells are given back so the round can play out before the
					// battle starts.
					GetGameProcess().IsTimePause = false;
					EnableAllGameCell();
					
					ShowStep(E_StepType.WaitEndRound);
					
					yield break;
					
				// Waits for the battle phase and pauses it; the pause lasts through the attack and
				// defense explanations and ends in SpeakBattleInfo.
				case E_StepType.WaitEndRound:
					yield return WaitGameBattleStarted();
					
					BattleHandler battleHandler = GetBattleHandler();
					battleHandler.IsPause = true;
					
					yield return WaitCharacterSpeak(E_ManPose.Pose_2, 
					                                Localization.Instance.Get("tutorial_step_" + (int)stepType),
					                                LocalizationResources.GetAudioClip("Tutorial_" + (int)stepType, AppSettings.Language));
		
					ShowStep(E_StepType.SpeakAndShowAttack);
					
					yield break;
					
				// No character appears here: the cloud text shows while the step's voice clip
				// plays, and a tap or the end of the clip moves on.
				case E_StepType.SpeakAndShowAttack:
					ApplyStepParam(stepType);
					cloud.SetText(Localization.Instance.Get("tutorial_step_clode_" + (int)stepType));
				
					yield return WaitClickBlackoutButtonOrSpeaked(LocalizationResources.GetAudioClip("Tutorial_" + (int)stepType, AppSettings.Language));
					
					ShowStep(E_StepType.SpeakAndShowDefense);
					
					yield break;
					
				case E_StepType.SpeakAndShowDefense:
					ApplyStepParam(stepType);
					
					cloud.SetText(Localization.Instance.Get("tutorial_step_clode_" + (int)stepType));
				
					yield return WaitClickBlackoutButtonOrSpeaked(LocalizationResources.GetAudioClip("Tutorial_" + (int)stepType, AppSettings.Language));
					
					ShowStep(E_StepType.SpeakBattleInfo);
					
					yield break;
					
				case E_StepType.SpeakBattleInfo:
					yield return WaitCharacterSpeak(E_ManPose.Pose_2, 
					                                Localization.Instance.Get("tutorial_step_" + (int)stepType),
					                                LocalizationResources.GetAudioClip("Tutorial_" + (int)stepType, AppSettings.Language));
					
					// GetBattleHandler returns the cached handler here. The local variable is
					// reused because it is declared in an earlier case of the same switch.
					battleHandler = GetBattleHandler();
					battleHandler.IsPause = false;
					
					ShowStep(E_StepType.WaitEndBattle);
							
					yield break;
					
				// After the battle ends it is paused again only for the speech and unpaused before
				// the next round.
				case E_StepType.WaitEndBattle:
					yield return WaitGameBattleEnded();
					
					battleHandler = GetBattleHandler();
					battleHandler.IsPause = true;
					
					yield return WaitCharacterSpeak(E_ManPose.Pose_1, 
					                                Localization.Instance.Get("tutorial_step_" + (int)stepType),
					                                LocalizationResources.GetAudioClip("Tutorial_" + (int)stepType, AppSettings.Language));
					
					battleHandler.IsPause = false;
					
					ShowStep(E_StepType.WaitStartRound_UseCleanBoost);
					
					yield break;

				case E_StepType.WaitStartRound_UseCleanBoost:
					yield return WaitGameRoundStarted();

					GetGameProcess().IsTimePause = true;
					DisableAllGameCell();
					
					yield return WaitCharacterSpeak(E_ManPose.Pose_3, 
					                                Localization.Instance.Get("tutorial_step_" + (int)stepType),
					                                LocalizationResources.GetAudioClip("Tutorial_" + (int)stepType, AppSettings.Language));
					
					ApplyStepParam(stepType);
					cloud.SetText(Localization.Instance.Get("tutorial_step_clode_" + (int)stepType));
					
					// WaitGameBoostUsed ends on any boost type, so using a different boost also
					// advances this step.
					yield return WaitGameBoostUsed();

					ShowStep(E_StepType.UseCatchBoost);
					
					yield break;
					
				case E_StepType.UseCatchBoost:
					GetGameProcess().IsTimePause = true;
					DisableAllGameCell();
					
					yield return WaitCharacterSpeak(E_ManPose.Pose_2, 
					                                Localization.Instance.Get("tutorial_step_" + (int)stepType),
					                                LocalizationResources.GetAudioClip("Tutorial_" + (int)stepType, AppSettings.Language));
					
					ApplyStepParam(stepType);
					cloud.SetText(Localization.Instance.Get("tutorial_step_clode_" + (int)stepType));
					
					yield return WaitGameBoostUsed();

					ShowStep(E_StepType.SpeakOtherBoosts_ShowHintBoost);
					
					yield break;
					
				case E_StepType.SpeakOtherBoosts_ShowHintBoost:
					GetGameProcess().IsTimePause = true;
					DisableAllGameCell();
					
					yield return WaitCharacterSpeak(E_ManPose.Pose_3, 
					                                Localization.Instance.Get("tutorial_step_" + (int)stepType),
					                                LocalizationResources.GetAudioClip("Tutorial_" + (int)stepType, AppSettings.Language));
					
					ApplyStepParam(stepType);
					cloud.SetText(Localization.Instance.Get("tutorial_step_clode_" + (int)stepType));
					
					yield return WaitClickBlackoutButtonOrSeconds();
					
					ShowStep(E_StepType.ShowShuffleBoost);
					
					yield break;
					
				case E_StepType.ShowShuffleBoost:
					ApplyStepParam(stepType);
					cloud.SetText(Localization.Instance.Get("tutorial_step_clode_" + (int)stepType));
					
					yield return WaitClickBlackoutButtonOrSeconds();
					
					ShowStep(E_StepType.WaitEndRound_Condition);
					
					yield break;
					
				// The blockout is lowered and the timer and cells given back, so the player plays
				// freely until the battle ends. Match.IsEnd then chooses the win path or the
				// NotWinCondition loop.
				case E_StepType.WaitEndRound_Condition:
					blockoutButton.gameObject.SetActive(false);

					GetGameProcess().IsTimePause = false;
					EnableAllGameCell();
					
					yield return WaitGameBattleEnded();
					
					if (DataManager.Instance.Match.IsEnd)
					{
						ShowStep(E_StepType.WinCondition);
					}
					else
					{
						ShowStep(E_StepType.NotWinCondition);
					}
					
					yield break;
					
				// After a battle that did not end the match, this speaks at the next round start
				// and goes back to WaitEndRound_Condition. It repeats until a battle ends the
				// match.
				case E_StepType.NotWinCondition:
					yield return WaitGameRoundStarted();
					
					GetGameProcess().IsTimePause = true;
					DisableAllGameCell();
					
					yield return WaitCharacterSpeak(E_ManPose.Pose_1, 
					                                Localization.Instance.Get("tutorial_step_" + (int)stepType),
					                                LocalizationResources.GetAudioClip("Tutorial_" + (int)stepType, AppSettings.Language));
					
					ShowStep(E_StepType.WaitEndRound_Condition);

					yield break;
					
				case E_StepType.WinCondition:
					// The canvas is raised so the character and layout draw above the WinWindow.
					canvas.sortingOrder = overMainCanvasOrder;
					
					yield return WaitWindowShowed<WinWindow>();
					
					yield return WaitCharacterSpeak(E_ManPose.Pose_2, 
					                                Localization.Instance.Get("tutorial_step_" + (int)stepType),
					                                LocalizationResources.GetAudioClip("Tutorial_" + (int)stepType, AppSettings.Language));
					
					ApplyStepParam(stepType);
					
					// The win step ends only when the WinWindow reports it has hidden; then
					// EndMainTutorial waits for the home page windows.
					yield return WaitWindowHided<WinWindow>();
					
					ShowStep(E_StepType.EndMainTutorial);

					yield break;
					
				case E_StepType.EndMainTutorial:
					yield return WaitHomeAllWindowShowed();
					
					CompleteMainTutorial();
					
					yield break;
					

				// Help newbie speaks once and stops without raising any event.
				case E_StepType.WaitEndMainTuorial_SpeakHelpNewbie:

					AudioManager.Instance.SetMute(AudioManager.E_AudioChanel.Music, true);
					
					yield return WaitCharacterSpeak(E_ManPose.Pose_2, 
					                                Localization.Instance.Get("tutorial_step_" + (int)stepType),
					                                LocalizationResources.GetAudioClip("Tutorial_" + (int)stepType, AppSettings.Language));

					StopTutorial();
					
					yield break;
					
				case E_StepType.WaitEndNewbieRank_SpeakEndHelpNewbie:
					AudioManager.Instance.SetMute(AudioManager.E_AudioChanel.Music, true);
					
					yield return WaitHomeAllWindowShowed();

					yield return WaitCharacterSpeak(E_ManPose.Pose_2, 
					                                Localization.Instance.Get("tutorial_step_" + (int)stepType),
					                                LocalizationResources.GetAudioClip("Tutorial_" + (int)stepType, AppSettings.Language));
					
					CompleteEndHelpNewbie();

					yield break;
					
				case E_StepType.WaitLossMatch_ClickGallaryShips:
					AudioManager.Instance.SetMute(AudioManager.E_AudioChanel.Music, true);
					
					yield return WaitHomeAllWindowShowed();
					yield return WaitCharacterSpeak(E_ManPose.Pose_2, 
					                                Localization.Instance.Get("tutorial_step_" + (int)stepType),
					                                LocalizationResources.GetAudioClip("Tutorial_" + (int)stepType, AppSettings.Language));
					
					// Music goes back to normal before the pointer guides the player. The gallery
					// button keeps its own handler, which opens the page the next step waits for.
					AudioManager.Instance.SetMute(AudioManager.E_AudioChanel.Music, AppSettings.MusicMute);
					
					ApplyStepParam(stepType);
					
					Button gallaryShipsButton = GameObject.Find("Canvas/HomePage/GallaryShipsButton").GetComponent<Button>();
					
					yield return WaitClickButton(gallaryShipsButton);
					
					ShowStep(E_StepType.WaitShowGallaryShipsPage_ClickInfoButton);
						
					yield break;
					
				case E_StepType.WaitShowGallaryShipsPage_ClickInfoButton:
					yield return WaitMenuPageAfterShowed<GallaryShipsPage>();
					
					// Scrolling is locked while the pointer marks a fixed spot in the list, and
					// unlocked just before the page starts hiding.
					ScrollRect gallaryShipsScrollRect = GameObject.Find("Canvas/GallaryShipsPage/ScrollView").GetComponent<ScrollRect>();
					gallaryShipsScrollRect.enabled = false;
					
					ApplyStepParam(stepType);
					
					yield return WaitMenuPageBeforeHided<GallaryShipsPage>();
					gallaryShipsScrollRect.enabled = true;
					
					ShowStep(E_StepType.WaitShowShipInfoPage_ClickUpgradeButton);
					
					yield break;
					
				case E_StepType.WaitShowShipInfoPage_ClickUpgradeButton:
					yield return WaitMenuPageAfterShowed<ShipInfoPage>();
					
					ApplyStepParam(stepType);
					
					// The upgrade button keeps its own handler; the tutorial only waits for its
					// click and then completes.
					Button upgradeShipButton = GameObject.Find("Canvas/ShipInfoPage/UpgradeShipButton").GetComponent<Button>();
					
					yield return WaitClickButton(upgradeShipButton);
					
					CompleteUpgradeShip();
					
					yield break;

					
				case E_StepType.WaitOpenChestWithSkin_SpeakSkinInfo:
					canvas.sortingOrder = overMainCanvasOrder;
					
					yield return WaitWindowShowed<OpenChestWindow>();

					// Only the first received item is checked, so the window must hold at least
					// one item. If it is not a skin, the tutorial stops without raising
					// onChestWithSkinCompleted.
					OpenChestWindow openChestWindow = WindowManager.Instance.GetInTurn<OpenChestWindow>();

					if (openChestWindow.ReceivedItems[0].Type != E_ReceivedItemType.Skin)
					{
						StopTutorial();
					}
					else
					{
						AudioManager.Instance.SetMute(AudioManager.E_AudioChanel.Music, true);

						// A three-second pause, then a wait until any voice already playing has
						// finished, come before the character speaks.
						yield return new WaitForSeconds(3f);
						
						while(AudioManager.Instance.IsPlayVoice())
						{
							yield return null;
						}
						
						yield return WaitCharacterSpeak(E_ManPose.Pose_2, 
						                                Localization.Instance.Get("tutorial_step_" + (int)stepType),
						                                LocalizationResources.GetAudioClip("Tutorial_" + (int)stepType, AppSettings.Language));

						CompleteChestWithSkin();
					}

					yield break;
			}
		}
		
		/// <summary>
		/// Unity's == treats a destroyed object as null, so after a scene change the cache is
		/// refilled with a fresh search.
		/// </summary>
		private GameProcess GetGameProcess()
		{
			if (_gameProcess == null)
			{
				_gameProcess = FindObjectOfType<GameProcess>();
			}
			
			return _gameProcess;
		}
		
		private BattleHandler GetBattleHandler()
		{
			if (_battleHandler == null)
			{
				_battleHandler = FindObjectOfType<BattleHandler>();
			}
			
			return _battleHandler;
		}
		
		/// <summary>
		/// Waits in two phases: first until the speech ends, then until the hide has finished, so
		/// the next step never overlaps the character.
		/// </summary>
		private IEnumerator WaitCharacterSpeak(E_ManPose manPose, string message, AudioClip audioClip)
		{
			character.ShowAndSpeak(manPose, message, audioClip);
			
			while(character.IsSpeaking)
			{
				yield return null;
			}
			
			character.Hide();
			
			while(character.IsShow)
			{
				yield return null;
			}
		}

		/// <summary>
		/// StopVoice runs after either exit, so a tap cuts the clip short. The listener is removed
		/// so later taps on the blockout do nothing here.
		/// </summary>
		private IEnumerator WaitClickBlackoutButtonOrSpeaked(AudioClip audioClip)
		{
			bool isClicked = false;
			
			UnityAction onClick = () =>
			{
				AudioManager.Instance.PlaySound("Sounds/Click");
				isClicked = true;
			};
			
			blockoutButton.onClick.AddListener(onClick);
			
			AudioManager.Instance.PlayVoice(audioClip);
			
			while(!isClicked && AudioManager.Instance.IsPlayVoice())
			{
				yield return null;
			}
			
			AudioManager.Instance.StopVoice();
			
			blockoutButton.onClick.RemoveListener(onClick);
		}
		
		/// <summary>
		/// Uses unscaled time so the three-second countdown also runs while the time scale is zero;
		/// at 60 frames per second it ends after about 180 frames.
		/// </summary>
		private IEnumerator WaitClickBlackoutButtonOrSeconds()
		{
			bool isClicked = false;
			float wait = 3f;
			
			UnityAction onClick = () =>
			{
				AudioManager.Instance.PlaySound("Sounds/Click");
				isClicked = true;
			};
			
			blockoutButton.onClick.AddListener(onClick);
			
			while(!isClicked && wait > 0f)
			{
				wait -= Time.unscaledDeltaTime;
				yield return null;
			}

			blockoutButton.onClick.RemoveListener(onClick);
		}
		
		/// <summary>
		/// Has no timeout and plays no sound; for the attack button the replaced listener plays the
		/// click.
		/// </summary>
		private IEnumerator WaitClickButton(Button button)
		{
			bool isClicked = false;
			
			UnityAction onClick = () =>
			{
				isClicked = true;
			};
			
			button.onClick.AddListener(onClick);
			
			while(!isClicked)
			{
				yield return null;
			}
			
			button.onClick.RemoveListener(onClick);
		}
		/// <summary>
		/// The MenuController page waits are alike. Each event sets the flag to whether that page
		/// is a T, so the wait ends on a frame whose last such event came from a T page.
		/// </summary>
		private IEnumerator WaitMenuPageBeforeHided<T>() where T : Page
		{
			bool isComplete = false;
			
			Action<Page> onPageBeforeHided = (page) => isComplete = page is T;
			
			MenuController.onPageBeforeHided += onPageBeforeHided;
			
			while(!isComplete)
			{
				yield return null;
			}
			
			MenuController.onPageBeforeHided -= onPageBeforeHided;
		}
		
		private IEnumerator WaitMenuPageShowed<T>() where T : Page
		{
			bool isComplete = false;
			
			Action<Page> onPageShowed = (page) => isComplete = page is T;
			
			MenuController.onPageShowed += onPageShowed;
			
			while(!isComplete)
			{
				yield return null;
			}
			
			MenuController.onPageShowed -= onPageShowed;
		}
		
		private IEnumerator WaitMenuPageAfterShowed<T>() where T : Page
		{
			bool isComplete = false;
			
			Action<Page> onPageAfterShowed = (page) => isComplete = page is T;
			
			MenuController.onPageAfterShowed += onPageAfterShowed;
			
			while(!isComplete)
			{
				yield return null;
			}
			
			MenuController.onPageAfterShowed -= onPageAfterShowed;
		}
		
		private IEnumerator WaitHomeAllWindowShowed()
		{
			bool isComplete = false;
			
			Action onAllWindowShowed = () => isComplete = true;
			
			HomePage.onAllWindowShowed += onAllWindowShowed;
			
			while(!isComplete)
			{
				yield return null;
			}
			
			HomePage.onAllWindowShowed -= onAllWindowShowed;
		}
		
		/// <summary>
		/// Polls WindowManager until its current window is a T, then waits until that window
		/// reports IsStopped.
		/// </summary>
		private IEnumerator WaitWindowShowed<T>() where T : Window.Window
		{
			while(!(WindowManager.Instance.CurrentWindow() is T))
			{
				yield return null;
			}

			Window.Window window = WindowManager.Instance.CurrentWindow();
			
			while(!window.IsStopped)
			{
				yield return null;
			}
		}
		
		/// <summary>
		/// Like WaitWindowHided, but it ends at the window's onBeforeHided event, which the window
		/// sends before onHided.
		/// </summary>
		private IEnumerator WaitWindowBeforeHided<T>() where T : Window.Window
		{
			while(!(WindowManager.Instance.CurrentWindow() is T))
			{
				yield return null;
			}

			Window.Window window = WindowManager.Instance.CurrentWindow();
			
			bool isComplete = false;
			
			Action<Window.Window> onBeforeHided = (value) => isComplete = true;
			
			window.onBeforeHided += onBeforeHided;
			
			while(!isComplete)
			{
				yield return null;
			}
			
			window.onBeforeHided -= onBeforeHided;
		}
		
		/// <summary>
		/// It subscribes only after a T is current, so a hide that happens before that point is not
		/// seen.
		/// </summary>
		private IEnumerator WaitWindowHided<T>() where T : Window.Window
		{
			while(!(WindowManager.Instance.CurrentWindow() is T))
			{
				yield return null;
			}

			Window.Window window = WindowManager.Instance.CurrentWindow();
			
			bool isComplete = false;
			
			Action<Window.Window> onHided = (value) => isComplete = true;
			
			window.onHided += onHided;
			
			while(!isComplete)
			{
				yield return null;
			}
			
			window.onHided -= onHided;
		}

		/// <summary>
		/// The game and battle waits below all share one pattern: subscribe to a static event, poll
		/// a flag once per frame, then unsubscribe. Any single firing ends the wait, whatever value
		/// it carries.
		/// </summary>
		private IEnumerator WaitGameRoundBeforeStarted()
		{
			bool isComplete = false;
			
			Action<Round> onRoundBeforeStarted = (value) => isComplete = true;
			
			GameProcess.onRoundBeforeStarted += onRoundBeforeStarted;
			
			while(!isComplete)
			{
				yield return null;
			}
			GameProcess.onRoundBeforeStarted -= onRoundBeforeStarted;
		}
		
		private IEnumerator WaitGameRoundStarted()
		{
			bool isComplete = false;
			
			Action onRoundStarted = () => isComplete = true;
			
			GameProcess.onRoundStarted += onRoundStarted;
			
			while(!isComplete)
			{
				yield return null;
			}
			
			GameProcess.onRoundStarted -= onRoundStarted;
		}
		
		private IEnumerator WaitGameRoundEnded()
		{
			bool isComplete = false;
			
			Action onRoundEnded = () => isComplete = true;
			
			GameProcess.onRoundEnded += onRoundEnded;
			
			while(!isComplete)
			{
				yield return null;
			}
			
			GameProcess.onRoundEnded -= onRoundEnded;
		}
		
		private IEnumerator WaitGameChipMatchCollected()
		{
			bool isComplete = false;
			
			Action<ChipMatchInfo> onChipMatchCollected = (value) => isComplete = true;
			
			GameProcess.onChipMatchCollected += onChipMatchCollected;
			
			while(!isComplete)
			{
				yield return null;
			}
			
			GameProcess.onChipMatchCollected -= onChipMatchCollected;
		}
		
		private IEnumerator WaitGameAllChipsStopped()
		{
			bool isComplete = false;
			
			Action onAllChipsStopped = () => isComplete = true;
			
			GameProcess.onAllChipsStopped += onAllChipsStopped;
			
			while(!isComplete)
			{
				yield return null;
			}
			
			GameProcess.onAllChipsStopped -= onAllChipsStopped;
		}
		
		private IEnumerator WaitGameBoostUsed()
		{
			bool isComplete = false;
			
			Action<E_BoostType> onBoostUsed = (value) => isComplete = true;
			
			GameProcess.onBoostUsed += onBoostUsed;
			
			while(!isComplete)
			{
				yield return null;
			}
			
			GameProcess.onBoostUsed -= onBoostUsed;
		}
		
		private IEnumerator WaitGameBattleStarted()
		{
			bool isComplete = false;
			
			Action onBattleStarted = () => isComplete = true;
			
			BattleHandler.onBattleStarted += onBattleStarted;
			
			while(!isComplete)
			{
				yield return null;
			}
			
			BattleHandler.onBattleStarted -= onBattleStarted;
		}
		
		private IEnumerator WaitGameBattleEnded()
		{
			bool isComplete = false;
			
			Action onBattleEnded = () => isComplete = true;
			
			BattleHandler.onBattleEnded += onBattleEnded;
			
			while(!isComplete)
			{
				yield return null;
			}
			
			BattleHandler.onBattleEnded -= onBattleEnded;
		}
		
		/// <summary>
		/// Ends on the first DataManager.onSkinSelled event, whatever skin it carries.
		/// </summary>
		private IEnumerator WaitSkinSelled()
		{
			bool isComplete = false;
			
			Action<Skin> onSkinSelled = (value) => isComplete = true;
			
			DataManager.onSkinSelled += onSkinSelled;
			
			while(!isComplete)
			{
				yield return null;
			}
			
			DataManager.onSkinSelled -= onSkinSelled;
		}
		
		/// <summary>
		/// Each cell is active only if its Pos is in exceptPoses. With null every cell is hidden;
		/// with {(5,4),(6,4)} just those two stay active.
		/// </summary>
		private void DisableAllGameCell(List<Pos2> exceptPoses = null)
		{
			if (cellGOs == null)
			{
				cellGOs = GameObject.FindGameObjectsWithTag("Cell");
			}
			
			for (int i = 0; i < cellGOs.Length; i++)
			{
				Cell cell = cellGOs[i].GetComponent<Cell>();
				
				cellGOs[i].SetActive(exceptPoses != null ? exceptPoses.Contains(cell.Pos) : false);
			}
		}
		
		/// <summary>
		/// Shows every cached cell again, including cells hidden by earlier DisableAllGameCell
		/// calls.
		/// </summary>
		private void EnableAllGameCell()
		{
			if (cellGOs == null)
			{
				cellGOs = GameObject.FindGameObjectsWithTag("Cell");
			}
			
			for (int i = 0; i < cellGOs.Length; i++)
			{
				cellGOs[i].SetActive(true);
			}
		}
	}
}
