/*
 * Runs one round of an 8×8 match-three board: it builds the board, plays the drop-in animation,
 * then runs a per-frame loop of timers, pointer input and chip falling until the round timer runs
 * out. A press selects a chip and a drag onto an adjacent cell swaps the two chips. Each swap that
 * forms a match scores attack and defense points, deletes the matched chips and refills their
 * columns, and repeated cascades build a combo. Buffs, debuffs and boosts change that loop. The
 * three enable flags and IsAllChipsStopped are shared state between Update and the coroutines, so
 * the start, end and shuffle sequences set them in a fixed order. Everything runs on unscaled
 * time, so Time.timeScale does not slow the round.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Lanvedex.Game
{
	public class GameProcess : MonoBehaviour
	{
		/// <summary>
		/// Indexed by the integer value of E_ChipType, so the array order must follow the enum
		/// order, or the wrong prefab spawns for a chip type.
		/// </summary>
		[SerializeField]
		private GameObject[] chipPrefabs;
		[SerializeField]
		private Grid grid;
		[SerializeField]
		private Transform chipsContainer;
		/// <summary>
		/// A shared material whose "_Intensity" float is faded when the octopus debuff ends.
		/// Changing it affects every renderer that uses this material asset.
		/// </summary>
		[SerializeField]
		private Material grayscaleMaterial;
		[Space]
		[SerializeField]
		private AnimationCurve chipBounceAnimationCurve;
		/// <summary>
		/// Evaluated with the remaining hint seconds, so the hint pulse follows the countdown (for
		/// example 5 down to 0 for a full hint, 1 down to 0 for a single hint).
		/// </summary>
		[SerializeField]
		private AnimationCurve chipHintAnimationCurve;

		/// <summary>
		/// These events are static, so subscribers get them from any GameProcess instance without a
		/// reference to it.
		/// </summary>
		public static event Action<Round> onRoundBeforeStarted;
		public static event Action onRoundStarted;
		public static event Action onRoundBeforeEnded;
		public static event Action onRoundEnded;

		public static event Action<float> onRoundTimeChanged;
		public static event Action onNoMoreSteps;
		public static event Action<int> onAttackChanged;
		public static event Action<int> onDefenseChanged;

		public static event Action<E_ChipType> onChipBuffCollected;
		public static event Action<E_ChipType> onDebuffDisabled;
		public static event Action<E_ChipType, int> onChipsDeleted;
		public static event Action<ChipMatchInfo> onChipMatchCollected;

		public static event Action<E_BoostType> onBoostUsed;
		public static event Action<int> onComboEnded;
		public static event Action onAllChipsStopped;

		public Round Round
		{
			get; private set;
		}

		public bool IsPlay
		{
			get; private set;
		}

		/// <summary>
		/// Pauses only TimeProcess: the round timer, hint timers, octopus timer and inactivity
		/// counter. Input and chip movement keep running.
		/// </summary>
		public bool IsTimePause
		{
			get; set;
		}

		/// <summary>
		/// Incremented once per CalculateChipMatches call that finds matches, so one cascade wave
		/// adds one, not one per matched line. It is reset by EndCombo.
		/// </summary>
		public int Combo
		{
			get; private set;
		}

		/// <summary>
		/// True only on frames when FallChips finds no chip moving, swapping or being deleted. The
		/// shuffle and round-end coroutines poll it as a settle barrier.
		/// </summary>
		public bool IsAllChipsStopped
		{
			get; private set;
		}
		

		private RoundSettings roundSettings;

		private int matchId;
		private SkinPropertyHandler skinPropertyHandler;
		/// <summary>
		/// The cell pressed at the start of the current drag, or Pos2.nonePos when nothing is
		/// selected.
		/// </summary>
		private Pos2 firstSelectPos = Pos2.nonePos;
		/// <summary>
		/// Non-null while a shuffle runs. It blocks a second shuffle and the Shuffle boost.
		/// </summary>
		private Coroutine shuffleChipsCoroutine;

		/// <summary>
		/// Countdown of the board-wide hint in seconds. It is set to 5 by the spyglass buff and by
		/// the hint boost.
		/// </summary>
		private float hintTime;
		/// <summary>
		/// One-second countdown for the automatic single hint that appears after inactivity.
		/// </summary>
		private float singleHintTime;
		private float debuffOctopusTime;
		/// <summary>
		/// Seconds with all chips settled and no hint showing. It is passed to the skin handler to
		/// decide when to show a single hint.
		/// </summary>
		private float inactivityTime;

		/// <summary>
		/// Each flag gates one phase of Update. The start, end and shuffle coroutines toggle them
		/// independently, for example to let chips finish falling while input is off.
		/// </summary>
		private bool timeProcessEnabled;
		private bool chipsProcessEnabled;
		private bool inputProcessEnabled;

		private List<Pos2> cachePosList = new List<Pos2>();
		/// <summary>
		/// A one-element buffer, so the raycast reports at most one collider and allocates nothing
		/// per frame.
		/// </summary>
		private RaycastHit2D[] hits = new RaycastHit2D[1];



		/// <summary>
		/// Timer first, then input, then chip movement. A swap or collect started by input in this
		/// frame is picked up by ChipsProcess in the same frame.
		/// </summary>
		private void Update()
		{
			if (!IsTimePause && timeProcessEnabled)
			{
				TimeProcess();
			}

			if (inputProcessEnabled)
			{
				InputProcess();
			}

			if (chipsProcessEnabled)
			{
				ChipsProcess();
			}
		}



		/// <summary>
		/// Must run before StartRound, because the round coroutine reads skinPropertyHandler and
		/// Round.
		/// </summary>
		public void Init(int matchId, SkinPropertyHandler skinPropertyHandler)
		{
			this.matchId = matchId;
			this.skinPropertyHandler = skinPropertyHandler;
			grid.Init(8, 8, 130f, 130f);

			Round = new Round(30f);
		}

		public void StartRound(RoundSettings roundSettings)
		{
			StartCoroutine(StartRoundCoroutine(roundSettings));
		}

		private void EndRound()
		{
			StartCoroutine(EndRoundCoroutine());
		}

		/// <summary>
		/// Resets all per-round state, seeds the grid, restarts the Round, waits 1.8 real seconds
		/// for the intro, drops the chips in, and only then enables the three processes and raises
		/// onRoundStarted.
		/// </summary>
		private IEnumerator StartRoundCoroutine(RoundSettings roundSettings)
		{
			this.roundSettings = roundSettings;


			IsTimePause = false;
			IsPlay = false;
			IsAllChipsStopped = false;
			Combo = 0;
			hintTime = 0f;
			singleHintTime = 0f;
			debuffOctopusTime = 0f;
			inactivityTime = 0f;
			timeProcessEnabled = false;
			chipsProcessEnabled = false;
			inputProcessEnabled = false;


			Dictionary<E_ChipType, float> buffProbabilities = skinPropertyHandler.GetBuffChances(roundSettings.PossibleBuffs);
			// Round.Number is read before Round.Restart increments it, so the first argument uses
			// the previous number. For example, matchId 3 with Round.Number 2 gives 3002.
			grid.SetData(matchId * 1000 + Round.Number, buffProbabilities, 0, 100, roundSettings.BufferChipTypes);


			skinPropertyHandler.RemoveProtectionDebuffs(roundSettings.ActiveDebuffs);
			// The lucky chip type is drawn from the grid after SetData, so it comes from the newly
			// configured grid.
			Round.Restart(Round.Number + 1, grid.GetNewChipType(false, false), roundSettings.ActiveDebuffs);
			onRoundBeforeStarted?.Invoke(Round);


			yield return new WaitForSecondsRealtime(1.8f);


			// The parrot debuff is passed into board generation, while the octopus debuff only
			// changes how each spawned chip is initialised.
			GenerateChipsInGrid(Round.IsDebuffContains(E_ChipType.ParrotBuff), Round.IsDebuffContains(E_ChipType.OctopusBuff));
			if (Round.IsDebuffContains(E_ChipType.OctopusBuff))
			{
				// The octopus debuff lifts on its own after 15 seconds of unpaused time, when
				// TimeProcess calls DisableDebuffOctopus.
				debuffOctopusTime = 15f;
			}
			yield return MoveShowChips();


			// IsPlay and the flags are set only after the drop-in animation finishes, so no input
			// or timer ticks during the intro.
			IsPlay = true;
			timeProcessEnabled = true;
			chipsProcessEnabled = true;
			inputProcessEnabled = true;

			onRoundStarted?.Invoke();   
		}

		/// <summary>
		/// Input and the timer stop at once, but chipsProcessEnabled stays true so falling chips
		/// and cascades already in progress settle and still score before the board is hidden.
		/// </summary>
		private IEnumerator EndRoundCoroutine()
		{
			// Releases any held selection so a chip is not left in the Select state.
			InputPos(Pos2.nonePos, false);
			IsPlay = false;
			hintTime = 0f;
			singleHintTime = 0f;
			debuffOctopusTime = 0f;
			inactivityTime = 0f;
			timeProcessEnabled = false;
			chipsProcessEnabled = true;
			inputProcessEnabled = false;

			onRoundBeforeEnded?.Invoke();

			// Also waits out a running shuffle, because ShuffleChipsCoroutine keeps
			// IsAllChipsStopped false until it finishes.
			while (!IsAllChipsStopped)
			{
				yield return null;
			}
			EndCombo();
			chipsProcessEnabled = false;


			// Pulses the remaining possible matches once for a second before the board slides out
			// and is recycled.
			yield return ShowOneCycleHintChips();
			yield return MoveHideChips();
			RemoveChipsInGrid();

			onRoundEnded?.Invoke();
		}



		/// <summary>
		/// Spawns a pooled chip for every cell from freshly generated data and places it at its
		/// cell position. MoveShowChips later moves each chip off-screen for the drop-in.
		/// </summary>
		private void GenerateChipsInGrid(bool withDebuffParrot, bool withDebuffOctopus)
		{
			ChipData[,] chipDatas = grid.GetNewChipDatas(withDebuffParrot);
			for (int col = 0; col < grid.ColCount; col++)
			{
				for (int row = 0; row < grid.RowCount; row++)
				{
					Chip chip = ObjectPool.Spawn(chipPrefabs[(int)chipDatas[col, row].chipType], chipsContainer).GetComponent<Chip>();
					chip.transform.localPosition = grid.GetCellPosition(col, row);
					chip.Init(withDebuffOctopus);
					chip.PlayNormal();
					grid.SetChip(chip, col, row);
				}
			}
		}

		/// <summary>
		/// Returns every chip to the pool and clears its cell. Empty cells are skipped.
		/// </summary>
		private void RemoveChipsInGrid()
		{
			Chip chip;
			for (int col = 0; col < grid.ColCount; col++)
			{
				for (int row = 0; row < grid.RowCount; row++)
				{
					chip = grid.GetChip(col, row);
					if (chip != null)
					{
						ObjectPool.Recycle(chip.gameObject);
						grid.SetChip(null, col, row);
					}
				}
			}
		}



		/// <summary>
		/// Rules shared by all boosts: boosts must be enabled in the round settings and at least 3
		/// seconds must remain. Catch and Clean also need their matching debuff active. Shuffle and
		/// Hint need the round to be in play, and Shuffle also needs no shuffle already running.
		/// Each boost works only while its used counter is 0. Unknown boost types return false.
		/// </summary>
		public bool CanUseBoost(E_BoostType boostType)
		{
			if (roundSettings == null || roundSettings.IsBoostEnabled == false)
			{
				return false;
			}

			// For example, with 2.9 seconds left every boost is refused, even one never used this
			// round.
			if (Round.TimeLeft < 3f)
			{
				return false;
			}

			switch (boostType)
			{
				case E_BoostType.Catch:
				{
					if (Round.IsDebuffContains(E_ChipType.ParrotBuff) == false)
					{
						return false;
					}
					if (Round.CatchBoostUsed > 0)
					{
						return false;
					}
					break;
				}
				case E_BoostType.Clean:
				{
					if (Round.IsDebuffContains(E_ChipType.OctopusBuff) == false)
					{
						return false;
					}
					if (Round.CleanBoostUsed > 0)
					{
						return false;
					}
					break;
				}
				case E_BoostType.Shuffle:
				{
					if (IsPlay == false)
					{
						return false;
					}
					if (shuffleChipsCoroutine != null)
					{
						return false;
					}
					if (Round.ShuffleBoostUsed > 0)
					{
						return false;
					}
					break;
				}
				case E_BoostType.Hint:
				{
					if (IsPlay == false)
					{
						return false;
					}
					if (Round.HintBoostUsed > 0)
					{
						return false;
					}
					break;
				}
				default:
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Does not check CanUseBoost itself, so callers check first. It records the use in Round
		/// and raises onBoostUsed after the effect has started.
		/// </summary>
		public void UseBoost(E_BoostType boostType)
		{
			switch (boostType)
			{
				case E_BoostType.Catch:
				{
					AudioManager.Instance.PlaySound("Sounds/BoostCatchUse");
					DisableDebuffParrot();
					break;
				}
				case E_BoostType.Clean:
				{
					AudioManager.Instance.PlaySound("Sounds/BoostShuffleUse");
					DisableDebuffOctopus();
					break;
				}
				case E_BoostType.Shuffle:
				{
					AudioManager.Instance.PlaySound("Sounds/BoostShuffleUse");
					ShuffleChips();
					break;
				}
				case E_BoostType.Hint:
				{
					AudioManager.Instance.PlaySound("Sounds/SpyglassCollect");
					hintTime = 5f;
					FindAndShowHintChips();
					break;
				}
			}
			Round.UseBoost(boostType);
			onBoostUsed?.Invoke(boostType);
		}

		/// <summary>
		/// A combo of 1 just resets. Combos 2 to 7 raise onComboEnded only. 8 to 10 also play
		/// "NotBad", 11 to 15 "Great", and 16 or more "Exellent".
		/// </summary>
		private void EndCombo()
		{
			if (Combo > 1)
			{
				if (Combo > 15)
				{
					AudioManager.Instance.PlayVoice(LocalizationResources.GetAudioClip("Exellent", AppSettings.Language));
				}
				else if (Combo > 10)
				{
					AudioManager.Instance.PlayVoice(LocalizationResources.GetAudioClip("Great", AppSettings.Language));
				}
				else if (Combo > 7)
				{
					AudioManager.Instance.PlayVoice(LocalizationResources.GetAudioClip("NotBad", AppSettings.Language));
				}

				onComboEnded?.Invoke(Combo);
			}

			Combo = 0;
		}



		/// <summary>
		/// Counts down every timer by unscaled frame time. Each timer is clamped to 0 on expiry, so
		/// its action fires once.
		/// </summary>
		private void TimeProcess()
		{
			if (IsPlay)
			{
				Round.TimeLeft -= Time.unscaledDeltaTime;
				if (Round.TimeLeft <= 0f)
				{
					Round.TimeLeft = 0f;
					// StartCoroutine runs EndRoundCoroutine up to its first yield right away,
					// which clears IsPlay and timeProcessEnabled, so the end sequence starts only
					// once.
					StartCoroutine(EndRoundCoroutine());
				}

				// Still raised on the expiry frame, so listeners receive the clamped value 0.
				onRoundTimeChanged?.Invoke(Round.TimeLeft);
			}

			if (hintTime > 0f)
			{
				hintTime -= Time.unscaledDeltaTime;
				if (hintTime <= 0f)
				{
					hintTime = 0f;
					HideHintChips();
				}
			}

			if (singleHintTime > 0f)
			{
				singleHintTime -= Time.unscaledDeltaTime;
				if (singleHintTime <= 0f)
				{
					singleHintTime = 0f;
					HideHintChips();
				}
			}

			if (debuffOctopusTime > 0f)
			{
				debuffOctopusTime -= Time.unscaledDeltaTime;
				if (debuffOctopusTime <= 0f)
				{
					debuffOctopusTime = 0f;
					DisableDebuffOctopus();
				}
			}

			// Inactivity builds only while the board is settled, the round is live and no hint is
			// showing. Any movement or hint resets it to 0.
			if (IsAllChipsStopped && IsPlay)
			{
				if (hintTime <= 0f && singleHintTime <= 0f)
				{
					inactivityTime += Time.unscaledDeltaTime;
					if (skinPropertyHandler.CheckSingleHint(inactivityTime))
					{
						// The single hint shows for 1 second, and inactivity starts counting again
						// from zero.
						singleHintTime = 1f;
						inactivityTime = 0f;

						FindAndShowSingleHintChips();
					}
				}
			}
			else
			{
				inactivityTime = 0f;
			}
		}

		/// <summary>
		/// While the button is held, the pointer is cast onto the cell layer each frame. Only the
		/// press frame counts as a new selection; later frames act as drag targets.
		/// </summary>
		private void InputProcess()
		{
			if (Input.GetMouseButton(0))
			{
				int count = Physics2D.RaycastNonAlloc(CameraController.Instance.CurrCamera.ScreenToWorldPoint(Input.mousePosition), Vector2.zero, hits, CameraController.Instance.CurrCamera.farClipPlane, Cell.LAYER_MASK);
				// When the held pointer is over no cell, the current selection is kept, so
				// dragging off the board and back still works.
				if (count == 0)
				{
					return;
				}

				if (hits[0].collider.tag == Cell.TAG)
				{
					InputPos(hits[0].collider.gameObject.GetComponent<Cell>().Pos, Input.GetMouseButtonDown(0));
					return;
				}
			}
			else
			{
				// Releasing the button cancels any selection that did not turn into a swap.
				InputPos(Pos2.nonePos, false);
			}
		}

		/// <summary>
		/// Handles three cases. A release (nonePos) deselects and restores the chip. A press
		/// selects a chip or collects it when it is a trigger. Dragging onto a neighbour of the
		/// selected cell swaps the two chips.
		/// </summary>
		private void InputPos(Pos2 pos, bool isInputDown)
		{
			if (pos == Pos2.nonePos)
			{
				if (firstSelectPos == Pos2.nonePos)
				{
					return;
				}
				else
				{
					grid.UnselectCells();
					Chip chip = grid.GetChip(firstSelectPos);
					firstSelectPos = Pos2.nonePos;
					// The selected chip may have been deleted or set moving since the press, so it
					// is only reset to normal while still in Select.
					if (chip == null || chip.ChipStatus != E_ChipStatus.Select)
					{
						return;
					}
					chip.PlayNormal();
					return;
				}
			}

			if (isInputDown)
			{
				// A new press while a selection remains first clears that selection through the
				// release path.
				if (firstSelectPos != Pos2.nonePos)
				{
					InputPos(Pos2.nonePos, false);
				}
				Chip chip = grid.GetChip(pos);
				if (chip == null || chip.IsAvailable() == false)
				{
					return;
				}
				// Trigger chips act on the press and are never selected, so they cannot be
				// swapped.
				if (chip.IsTrigger())
				{
					CollectChipTriger(pos);
					firstSelectPos = Pos2.nonePos;
					return;
				}
				chip.PlaySelect();
				firstSelectPos = pos;
				grid.SelectCell(pos);
			}
			else
			{
				// Only adjacent cells trigger a swap. Dragging over the selected cell itself or
				// over distant cells does nothing.
				if (grid.IsBeside(firstSelectPos, pos))
				{
					grid.UnselectCells();
					Chip chip = grid.GetChip(firstSelectPos);
					if (chip == null || chip.ChipStatus != E_ChipStatus.Select)
					{
						firstSelectPos = Pos2.nonePos;
						return;
					}
					Chip chipTarget = grid.GetChip(pos);
					if (chipTarget == null || chipTarget.IsAvailable() == false)
					{
						return;
					}
					SwapChips(firstSelectPos, pos);
					firstSelectPos = Pos2.nonePos;
				}
			}
		}



		/// <summary>
		/// Applies a tapped buff chip's effect, raises onChipBuffCollected, then deletes whatever
		/// chip occupies the cell after the effect.
		/// </summary>
		private void CollectChipTriger(Pos2 pos)
		{
			Chip chip = grid.GetChip(pos);
			switch (chip.ChipType)
			{
				case E_ChipType.ScatterBuff:
				{
					AudioManager.Instance.PlaySound("Sounds/ScatterCollect");

					// Random.Range with ints excludes the upper bound, so one of the first seven
					// chip types is drawn.
					E_ChipType chipType = (E_ChipType)UnityEngine.Random.Range(0, 7);
					(chip as ScatterChip).ApplyBaseChipSprite(chipType);
					List<Pos2> posList = grid.GetChipMatcheByType(chipType);
					if (posList.Count > 0)
					{
						// Scored without combo: multiplication stays 1 and combo 0, so points are
						// the chip count plus the skin bonus.
						CalculateChipMatch(posList, false);
						StartCoroutine(DeleteChips(posList));
					}

					// The scatter chip is recycled and replaced by a new chip of the drawn type.
					// The DeleteChip call at the end therefore deletes this new chip, not the
					// scatter chip.
					ObjectPool.Recycle(chip.gameObject);

					Chip newChip = ObjectPool.Spawn(chipPrefabs[(int)chipType], chipsContainer).GetComponent<Chip>();
					newChip.transform.localPosition = grid.GetCellPosition(pos);
					newChip.Init(Round.IsDebuffContains(E_ChipType.OctopusBuff));
					newChip.PlayNormal();
					grid.SetChip(newChip, pos);
					break;
				}
				case E_ChipType.SpyglassBuff:
				{
					AudioManager.Instance.PlaySound("Sounds/SpyglassCollect");
					hintTime = 5f;
					FindAndShowHintChips();
					break;
				}
				case E_ChipType.HeartBuff:
				{
					AudioManager.Instance.PlaySound("Sounds/HeartCollect");
					Round.CollectBuff(chip.ChipType);
					break;
				}
				case E_ChipType.OctopusBuff:
				case E_ChipType.ParrotBuff:
				{
					AudioManager.Instance.PlaySound("Sounds/BuffCollect");
					Round.CollectBuff(chip.ChipType);
					break;
				}
			}

			onChipBuffCollected?.Invoke(chip.ChipType);

			StartCoroutine(DeleteChip(pos));
		}



		/// <summary>
		/// Moves chips every frame. Matches are checked only on frames when some chip has just come
		/// to rest, which is how cascades chain after each refill.
		/// </summary>
		private void ChipsProcess()
		{
			IsAllChipsStopped = FallChips(out bool atLeastOneJustNowChipStopped);

			if (atLeastOneJustNowChipStopped)
			{
				if (CalculateChipMatches())
				{
					// New matches start deletions, so the board is not settled even if nothing was
					// moving.
					IsAllChipsStopped = false;
				}
				if (hintTime > 0f)
				{
					// Keeps an active board-wide hint in step with the changed board.
					FindAndShowHintChips();
				}

				if (IsAllChipsStopped)
				{
					onAllChipsStopped?.Invoke();
					EndCombo();

					// A settled board with no possible move awards a bonus and reshuffles.
					if (grid.IsAvailableStep(true) == false)
					{
						ShowNoMoreSteps();
					}
				}
			}
		}

		/// <summary>
		/// Advances every chip in the Move state, animates hint scaling, and reports whether any
		/// chip is still moving, swapping or being deleted. The out flag reports whether any chip's
		/// JustNowStopped flag was set, and clears it.
		/// </summary>
		private bool FallChips(out bool atLeastOneJustNowChipStopped)
		{
			atLeastOneJustNowChipStopped = false;

			bool isAllChipsStop = true;
			Vector3 pos = Vector3.zero;
			for (int col = 0; col < grid.ColCount; col++)
			{
				for (int row = 0; row < grid.RowCount; row++)
				{
					Chip chip = grid.GetChip(col, row);
					if (chip == null)
					{
						continue;
					}

					switch (chip.ChipStatus)
					{
						case E_ChipStatus.Move:
						{
							// Speed ramps at 3.5 per second up to 1, so a chip reaches full speed
							// after about 0.29 s. Full speed is 35 × 50 = 1750 local units per
							// second.
							chip.SpeedFactor = Mathf.Min(chip.SpeedFactor + Time.unscaledDeltaTime * 3.5f, 1f);
							pos = chip.transform.localPosition;
							pos.y -= 35f * chip.SpeedFactor * Time.unscaledDeltaTime * 50f;
							// If a frame's step would pass the target, the chip snaps onto it and
							// returns to normal instead of overshooting.
							if (pos.y > chip.TargetPosition.y)
							{
								chip.transform.localPosition = pos;
								isAllChipsStop = false;
							}
							else
							{
								chip.transform.localPosition = chip.TargetPosition;
								chip.PlayNormal();
							}
							break;
						}
						case E_ChipStatus.Hint:
						{
							// pos is reused as a scale vector here. The Move case reloads it from
							// the transform, so this does not leak into positions.
							pos.x = pos.y = chipHintAnimationCurve.Evaluate(hintTime > 0f ? hintTime : singleHintTime);
							pos.z = 1f;
							chip.transform.localScale = pos;
							break;
						}
						case E_ChipStatus.Delete:
						// Deleting and swapping chips count as not stopped, so the board cannot
						// report settled mid-animation.
						case E_ChipStatus.Swap:
						{
							isAllChipsStop = false;
							break;
						}
					}

					if (chip.JustNowStopped)
					{
						chip.JustNowStopped = false;
						atLeastOneJustNowChipStopped = true;
					}
				}
			}
			return isAllChipsStop;
		}

		/// <summary>
		/// The drop-in animation. Each chip starts 1100 units above its column's row-0 cell. Rows
		/// are released 0.1 s apart, each row falls in 0.3 s, then bounces for 1 s. The coroutine
		/// ends once every row has finished.
		/// </summary>
		private IEnumerator<WaitForSecondsRealtime> MoveShowChips()
		{
			AudioManager.Instance.PlaySound("Sounds/ChipsFalling");

			Vector3 pos = Vector3.zero;

			float[] chipsRowDelays = new float[grid.RowCount];
			float[] chipsRowMoves = new float[grid.RowCount];
			float[] chipsRowBounces = new float[grid.RowCount];

			for (int row = 0; row < grid.RowCount; row++)
			{
				// Row 0 starts immediately and row 7 waits 0.7 s, so the board fills from the
				// bottom up.
				chipsRowDelays[row] = 0.1f * row;
			}

			Chip chip;
			for (int col = 0; col < grid.ColCount; col++)
			{
				for (int row = 0; row < grid.RowCount; row++)
				{
					chip = grid.GetChip(col, row);
					pos = grid.GetCellPosition(col, 0);
					pos.y += 1100f;
					chip.PlayMove(pos, grid.GetCellPosition(col, row), 0f);
				}
			}

			// One frame passes after placing chips before the timed loop starts.
			yield return null;
			bool isAllChipsStoped = true;

			do
			{
				isAllChipsStoped = true;
				for (int row = 0; row < grid.RowCount; row++)
				{
					if (chipsRowDelays[row] > 0f)
					{
						chipsRowDelays[row] -= Time.unscaledDeltaTime;
						isAllChipsStoped = false;
					}
					else if (chipsRowMoves[row] < 1f)
					{
						chipsRowMoves[row] = Mathf.Min(chipsRowMoves[row] + Time.unscaledDeltaTime * 3.3333f, 1f);
						for (int col = 0; col < grid.ColCount; col++)
						{
							chip = grid.GetChip(col, row);
							chip.transform.localPosition = Vector3.Lerp(chip.StartPosition, chip.TargetPosition, chipsRowMoves[row]);
						}
						isAllChipsStoped = false;
					}
					else if (chipsRowBounces[row] < 1f)
					{
						chipsRowBounces[row] = Mathf.Min(chipsRowBounces[row] + Time.unscaledDeltaTime, 1f);
						for (int col = 0; col < grid.ColCount; col++)
						{
							chip = grid.GetChip(col, row);
							pos = chip.TargetPosition;
							// A damped sine dip below the target that scales with fall distance.
							// For row 0 (distance 1100) at t ≈ 0.18, sin ≈ 1 and exp(0.63) ≈ 1.88,
							// giving a dip of about 1100 / 14.6 / 1.88 ≈ 40 units. Negative sine
							// phases push the chip slightly above the target.
							pos.y -= (float)(Vector3.Distance(chip.StartPosition, chip.TargetPosition) / 14.6
								* Math.Sin(2.75 * chipsRowBounces[row] * Math.PI) / Math.Exp(3.5 * chipsRowBounces[row]));
							chip.transform.localPosition = pos;
						}
						isAllChipsStoped = false;
					}
				}

				yield return null;
			}
			while (isAllChipsStoped == false);

			// Returns every chip to the normal state after the animation.
			for (int col = 0; col < grid.ColCount; col++)
			{
				for (int row = 0; row < grid.RowCount; row++)
				{
					grid.GetChip(col, row).PlayNormal();
				}
			}
		}

		/// <summary>
		/// The reverse of the drop-in without a bounce. Each chip slides from its cell to 1100
		/// units below the top row's cell position, with rows released 0.09 s apart starting from
		/// row 0.
		/// </summary>
		private IEnumerator<WaitForSecondsRealtime> MoveHideChips()
		{
			AudioManager.Instance.PlaySound("Sounds/ChipsFalling");

			Vector3 pos = Vector3.zero;

			float[] chipsRowDelays = new float[grid.RowCount];
			float[] chipsRowMoves = new float[grid.RowCount];

			for (int row = 0; row < grid.RowCount; row++)
			{
				chipsRowDelays[row] = 0.09f * row;
			}

			Chip chip;
			for (int col = 0; col < grid.ColCount; col++)
			{
				for (int row = 0; row < grid.RowCount; row++)
				{
					chip = grid.GetChip(col, row);
					pos = grid.GetCellPosition(col, grid.RowCount - 1);
					pos.y -= 1100f;
					chip.PlayMove(grid.GetCellPosition(col, row), pos, 0f);
				}
			}

			bool isAllChipsStoped = true;
			do
			{
				isAllChipsStoped = true;
				for (int row = 0; row < grid.RowCount; row++)
				{
					if (chipsRowDelays[row] > 0f)
					{
						chipsRowDelays[row] -= Time.unscaledDeltaTime;
						isAllChipsStoped = false;
					}
					else if (chipsRowMoves[row] < 1f)
					{
						chipsRowMoves[row] = Mathf.Min(chipsRowMoves[row] + Time.unscaledDeltaTime * 3.3333f, 1f);
						for (int col = 0; col < grid.ColCount; col++)
						{
							chip = grid.GetChip(col, row);
							chip.transform.localPosition = Vector3.Lerp(chip.StartPosition, chip.TargetPosition, chipsRowMoves[row]);
						}
						isAllChipsStoped = false;
					}
				}

				yield return null;
			}
			while (isAllChipsStoped == false);
		}

		private void SwapChips(Pos2 pos1, Pos2 pos2)
		{
			StartCoroutine(SwapChipsCoroutine(pos1, pos2));
		}

		/// <summary>
		/// Animates the swap over about 1/6 s, commits it to the grid, and keeps it only if it
		/// produces a match. Otherwise it animates back and restores the grid.
		/// </summary>
		private IEnumerator<WaitForSecondsRealtime> SwapChipsCoroutine(Pos2 pos1, Pos2 pos2)
		{
			AudioManager.Instance.PlaySound("Sounds/ChipSwap");
			Chip chip1 = grid.GetChip(pos1);
			Chip chip2 = grid.GetChip(pos2);
			chip1.PlaySwap();
			chip2.PlaySwap();

			float loop = 0f;
			while (loop <= 1f)
			{
				chip1.transform.localPosition = Vector3.Lerp(grid.GetCellPosition(pos1), grid.GetCellPosition(pos2), loop);
				chip2.transform.localPosition = Vector3.Lerp(grid.GetCellPosition(pos2), grid.GetCellPosition(pos1), loop);
				yield return null;

				// The step is added after the yield, so the first frame always draws the start
				// position. The exact end position is set after the loop.
				loop += 6f * Time.unscaledDeltaTime;
			}

			chip1.transform.localPosition = grid.GetCellPosition(pos2);
			chip2.transform.localPosition = grid.GetCellPosition(pos1);
			chip1.PlayNormal();
			chip2.PlayNormal();
			// The grid is updated only after the animation, so CalculateChipMatches sees the
			// swapped layout.
			grid.SetChip(chip1, pos2);
			grid.SetChip(chip2, pos1);


			if (CalculateChipMatches() == false)
			{
				AudioManager.Instance.PlaySound("Sounds/ChipUnswap");
				chip1.PlaySwap();
				chip2.PlaySwap();

				loop = 0f;
				while (loop <= 1f)
				{
					chip1.transform.localPosition = Vector3.Lerp(grid.GetCellPosition(pos2), grid.GetCellPosition(pos1), loop);
					chip2.transform.localPosition = Vector3.Lerp(grid.GetCellPosition(pos1), grid.GetCellPosition(pos2), loop);
					yield return null;

					loop += 6f * Time.unscaledDeltaTime;
				}

				chip1.transform.localPosition = grid.GetCellPosition(pos1);
				chip2.transform.localPosition = grid.GetCellPosition(pos2);
				chip1.PlayNormal();
				chip2.PlayNormal();
				grid.SetChip(chip1, pos1);
				grid.SetChip(chip2, pos2);
				// Rechecked after restoring, and then every column is refilled. Column refills
				// stop at swapping chips, so gaps left during the swap need a fresh pass.
				CalculateChipMatches();

				CalculateAllChipPositions();
			}
		}

		/// <summary>
		/// Also reached by ShowNoMoreSteps. A second request while one runs is ignored with a
		/// warning.
		/// </summary>
		private void ShuffleChips()
		{
			if (shuffleChipsCoroutine != null)
			{
				Debug.LogWarning("Restart ShuffleChips");
				return;
			}

			shuffleChipsCoroutine = StartCoroutine(ShuffleChipsCoroutine());
		}

		/// <summary>
		/// Rebuilds the board with fresh chips. Input stops first, the board settles, then the
		/// timer and chip processes stop for the hide and show animations.
		/// </summary>
		private IEnumerator<object> ShuffleChipsCoroutine()
		{
			inputProcessEnabled = false;

			while (IsAllChipsStopped == false)
			{
				yield return null;
			}
			EndCombo();
			// Set false for the whole shuffle so EndRoundCoroutine and debuff coroutines keep
			// waiting.
			IsAllChipsStopped = false;
			timeProcessEnabled = false;
			chipsProcessEnabled = false;

			yield return MoveHideChips();
			RemoveChipsInGrid();

			GenerateChipsInGrid(Round.IsDebuffContains(E_ChipType.ParrotBuff), Round.IsDebuffContains(E_ChipType.OctopusBuff));
			yield return MoveShowChips();


			// If the round ended during the shuffle, the processes stay off and the end sequence
			// continues.
			if (IsPlay)
			{
				// Rounds a running hint up to whole seconds, for example 2.3 becomes 3, so the
				// hint re-shown on the new board lasts that long.
				hintTime = Mathf.Ceil(hintTime);
				if (hintTime > 0f)
				{
					FindAndShowHintChips();
				}

				timeProcessEnabled = true;
				chipsProcessEnabled = true;
				inputProcessEnabled = true;
			}

			IsAllChipsStopped = true;
			shuffleChipsCoroutine = null;
		}

		/// <summary>
		/// One second of hint scaling over all possible matches, driven by its own factor counting
		/// from 1 to 0 rather than the hint timers.
		/// </summary>
		private IEnumerator<object> ShowOneCycleHintChips()
		{
			List<Pos2[]> possibleChipMatches = grid.GetPossibleChipMatches(true);
			if (possibleChipMatches.Count == 0)
			{
				yield break;
			}

			Vector3 scale = Vector3.one;
			float factor = 1f;
			while (factor > 0f)
			{
				factor -= Time.unscaledDeltaTime;
				if (factor < 0f)
				{
					factor = 0f;
				}
				foreach (Pos2[] posArray in possibleChipMatches)
				{
					for (int i = 0; i < posArray.Length; i++)
					{
						Chip chip = grid.GetChip(posArray[i]);
						scale.x = scale.y = chipHintAnimationCurve.Evaluate(factor);
						chip.transform.localScale = scale;
					}
				}

				yield return null;
			}
		}



		private void CalculateAllChipPositions()
		{
			for (int col = 0; col < grid.ColCount; col++)
			{
				CalculateChipPositions(col);
			}
		}

		/// <summary>
		/// Fills a column from the bottom row upward. Each empty cell takes the nearest chip above
		/// it, or a newly spawned chip when none is left. The pass stops at a swapping or deleting
		/// chip, whose cells are still in use.
		/// </summary>
		private void CalculateChipPositions(int col)
		{
			Chip chip = null;

			for (int row = 0; row < grid.RowCount; row++)
			{
				if (grid.GetChip(col, row) == null)
				{
					bool isAllChipsCheck = false;
					// Only the first chip found above moves down one gap per empty cell, and the
					// loop repeats for the next row, which compacts the column.
					for (int row2 = row; row2 < grid.RowCount; row2++)
					{
						chip = grid.GetChip(col, row2);
						if (chip != null)
						{
							if (chip.ChipStatus == E_ChipStatus.Swap || chip.ChipStatus == E_ChipStatus.Delete)
							{
								isAllChipsCheck = true;
								break;
							}
							chip.PlayMove(grid.GetCellPosition(col, row));
							grid.SetChip(chip, col, row);
							grid.SetChip(null, col, row2);
							break;
						}
					}
					if (isAllChipsCheck)
					{
						break;
					}

					if (grid.GetChip(col, row) == null)
					{
						Vector3 pos;
						float speedFactor = 0f;
						if (row > 0)
						{
							Chip chip2 = grid.GetChip(col, row - 1);
							pos = chip2.transform.localPosition;
							// When the chip below is still at or above this cell and the top row,
							// the new chip spawns one cell width above it with the same speed, so
							// new chips fall as a packed stack. Otherwise it spawns at the
							// column's respawn point.
							if (pos.y >= grid.GetCellPosition(col, row).y && pos.y >= grid.GetCellPosition(col, grid.RowCount - 1).y)
							{
								pos.y += grid.CellWidth;
								speedFactor = chip2.SpeedFactor;
							}
							else
							{
								pos = grid.GetRespawnPosition(col);
							}
						}
						else
						{
							pos = grid.GetRespawnPosition(col);
						}
						chip = ObjectPool.Spawn(chipPrefabs[(int)grid.GetNewChipType(true, Round.IsDebuffContains(E_ChipType.ParrotBuff))], chipsContainer).GetComponent<Chip>();
						chip.Init(Round.IsDebuffContains(E_ChipType.OctopusBuff));
						chip.PlayMove(pos, grid.GetCellPosition(col, row), speedFactor);
						grid.SetChip(chip, col, row);
					}
				}
			}
		}



		/// <summary>
		/// Scores every match on the board, then deletes the union of their cells. Returns false
		/// when there are none, which SwapChipsCoroutine uses to decide whether to undo a swap.
		/// </summary>
		private bool CalculateChipMatches()
		{
			List<List<Pos2>> chipMatches = grid.GetChipMatches(true);
			if (chipMatches.Count == 0)
			{
				return false;
			}

			Combo += 1;
			foreach (List<Pos2> posList in chipMatches)
			{
				CalculateChipMatch(posList);
			}

			// A cell can belong to two matches, for example where a row and a column cross, so
			// positions are deduplicated before deletion.
			List<Pos2> posArray = new List<Pos2>();
			foreach (List<Pos2> posList in chipMatches)
			{
				for (int i = 0; i < posList.Count; i++)
				{
					if (posArray.Contains(posList[i]) == false)
					{
						posArray.Add(posList[i]);
					}
				}
			}
			StartCoroutine(DeleteChips(posArray));
			return true;
		}

		/// <summary>
		/// Builds a ChipMatchInfo, adds its points to defense and/or attack, and raises
		/// onChipMatchCollected. The lucky chip type counts as both attack and defense.
		/// </summary>
		private void CalculateChipMatch(List<Pos2> chipMatch, bool withCombo = true)
		{
			Chip chip = grid.GetChip(chipMatch[0]);
			ChipMatchInfo chipMatchInfo = new ChipMatchInfo
			{
				chipType = chip.ChipType,
				chipCount = chipMatch.Count,
				isDefense = chip.ChipType == Round.LuckyChipType || chip.IsDefense,
				isAttack = chip.ChipType == Round.LuckyChipType || chip.IsAttack,
				multiplication = 1,
				combo = 0,
				chipPositions = new Vector3[chipMatch.Count]
			};

			for (int i = 0; i < chipMatch.Count; i++)
			{
				chipMatchInfo.chipPositions[i] = grid.GetChip(chipMatch[i]).transform.position;
			}
			// The midpoint of the first and last chip in list order.
			chipMatchInfo.middleChipsPosition = Vector3.Lerp(chipMatchInfo.chipPositions[0], chipMatchInfo.chipPositions[chipMatchInfo.chipPositions.Length - 1], 0.5f);

			if (withCombo)
			{
				chipMatchInfo.combo = Combo > 1 ? Combo : 0;
				// For example, 4 chips with Combo 3 give multiplication 2, combo 3, and points 4 ×
				// 2 + 3 + bonus = 11 + bonus. A 3-chip match on the first wave gives 3 + bonus.
				chipMatchInfo.multiplication = chipMatchInfo.chipCount - 2;
			}

			chipMatchInfo.skinPropertyBonus = skinPropertyHandler.GetBonus(chipMatchInfo.chipType, chipMatchInfo.chipCount, chipMatchInfo.combo);
			chipMatchInfo.points = chipMatchInfo.chipCount * chipMatchInfo.multiplication + chipMatchInfo.combo + chipMatchInfo.skinPropertyBonus;

			if (chipMatchInfo.isDefense)
			{
				AddDefense(chipMatchInfo.points);
			}
			if (chipMatchInfo.isAttack)
			{
				AddAttack(chipMatchInfo.points);
			}

			onChipMatchCollected?.Invoke(chipMatchInfo);
		}

		/// <summary>
		/// Picks a delete sound by combo tier (higher combos play later sounds), starts the delete
		/// animation on each cell, waits 0.5 s, empties the cells, and refills all columns.
		/// </summary>
		private IEnumerator<WaitForSecondsRealtime> DeleteChips(List<Pos2> posList)
		{
			if (Combo > 10)
			{
				AudioManager.Instance.PlaySound("Sounds/ChipDelete6");
			}
			else if (Combo > 8)
			{
				AudioManager.Instance.PlaySound("Sounds/ChipDelete5");
			}
			else if (Combo > 6)
			{
				AudioManager.Instance.PlaySound("Sounds/ChipDelete4");
			}
			else if (Combo > 4)
			{
				AudioManager.Instance.PlaySound("Sounds/ChipDelete3");
			}
			else if (Combo > 2)
			{
				AudioManager.Instance.PlaySound("Sounds/ChipDelete2");
			}
			else
			{
				AudioManager.Instance.PlaySound("Sounds/ChipDelete1");
			}

			Chip chip = null;

			for (int p = 0; p < posList.Count; p++)
			{
				chip = grid.GetChip(posList[p]);
				chip.PlayDelete();
			}

			// The reported chip type is taken from the last position in the list.
			onChipsDeleted?.Invoke(chip.ChipType, posList.Count);

			yield return new WaitForSecondsRealtime(0.5f);

			for (int p = 0; p < posList.Count; p++)
			{
				grid.SetChip(null, posList[p]);
			}

			CalculateAllChipPositions();
		}

		/// <summary>
		/// Deletes a single chip with the same 0.5 s delay and refill as DeleteChips, without sound
		/// or events.
		/// </summary>
		private IEnumerator<WaitForSecondsRealtime> DeleteChip(Pos2 pos)
		{
			Chip chip = grid.GetChip(pos);
			chip.PlayDelete();

			yield return new WaitForSecondsRealtime(0.5f);

			grid.SetChip(null, pos);

			CalculateAllChipPositions();
		}

		/// <summary>
		/// Awards 50 attack and 50 defense, then reshuffles the board.
		/// </summary>
		private void ShowNoMoreSteps()
		{
			AudioManager.Instance.PlaySound("Sounds/NoMoreSteps");
			onNoMoreSteps?.Invoke();

			AddAttack(50);
			AddDefense(50);

			ShuffleChips();
		}



		private void DisableDebuffParrot()
		{
			Round.RemoveDebuff(E_ChipType.ParrotBuff);
			StartCoroutine(DisableDebuffParrotCoroutine());
			onDebuffDisabled?.Invoke(E_ChipType.ParrotBuff);
		}

		/// <summary>
		/// Waits for the board to settle, then deletes every plain Parrot chip without scoring it.
		/// </summary>
		private IEnumerator<object> DisableDebuffParrotCoroutine()
		{
			while (IsAllChipsStopped == false)
			{
				yield return null;
			}

			List<Pos2> posList = grid.GetChipMatcheByType(E_ChipType.Parrot);
			if (posList.Count == 0)
			{
				yield break;
			}

			StartCoroutine(DeleteChips(posList));
		}

		/// <summary>
		/// Called by the Clean boost and by the 15-second timer. Clearing the timer keeps
		/// TimeProcess from calling this a second time.
		/// </summary>
		private void DisableDebuffOctopus()
		{
			Round.RemoveDebuff(E_ChipType.OctopusBuff);
			debuffOctopusTime = 0f;
			StartCoroutine(DisableDebuffOctopusCoroutine());
			onDebuffDisabled?.Invoke(E_ChipType.OctopusBuff);
		}

		/// <summary>
		/// Fades the shared material intensity from 1 to 0 at 3 per second (about 0.33 s), switches
		/// every chip off grayscale, then restores the intensity to 1 so the material is ready for
		/// the next use.
		/// </summary>
		private IEnumerator<object> DisableDebuffOctopusCoroutine()
		{
			float factor = 1f;
			int propID = Shader.PropertyToID("_Intensity");
			while (factor > 0f)
			{
				factor -= Time.unscaledDeltaTime * 3f;
				grayscaleMaterial.SetFloat(propID, factor);
				yield return null;
			}

			Chip chip;
			for (int col = 0; col < grid.ColCount; col++)
			{
				for (int row = 0; row < grid.RowCount; row++)
				{
					chip = grid.GetChip(col, row);
					if (chip != null)
					{
						chip.ApplyGrayscale(false);
					}
				}
			}
			grayscaleMaterial.SetFloat(propID, 1f);
		}



		/// <summary>
		/// Stops hints on chips no longer in any possible match before hinting the current ones, so
		/// stale hints do not linger after the board changes.
		/// </summary>
		private void FindAndShowHintChips()
		{
			List<Pos2[]> possibleChipMatches = grid.GetPossibleChipMatches(true);
			HideHintChipsWithoutMatches(possibleChipMatches);
			ShowHintChips(possibleChipMatches);
		}

		/// <summary>
		/// Hints only one possible match. Its duration comes from singleHintTime in TimeProcess.
		/// </summary>
		private void FindAndShowSingleHintChips()
		{
			AudioManager.Instance.PlaySound("Sounds/SingleHint");
			Pos2[] possibleChipMatch = grid.GetPossibleChipMatch(true);
			ShowHintChips(possibleChipMatch);
		}

		private void ShowHintChips(List<Pos2[]> possibleChipMatches)
		{
			foreach (Pos2[] posArray in possibleChipMatches)
			{
				ShowHintChips(posArray);
			}
		}

		private void ShowHintChips(Pos2[] possibleChipMatch)
		{
			for (int i = 0; i < possibleChipMatch.Length; i++)
			{
				Chip chip = grid.GetChip(possibleChipMatch[i]);
				// Chips already hinting keep their animation, and the chip the player is holding
				// is not disturbed.
				if (chip.ChipStatus != E_ChipStatus.Hint && chip.ChipStatus != E_ChipStatus.Select)
				{
					chip.PlayHint();
				}
			}
		}

		private void HideHintChips()
		{
			Chip chip;
			for (int col = 0; col < grid.ColCount; col++)
			{
				for (int row = 0; row < grid.RowCount; row++)
				{
					chip = grid.GetChip(col, row);
					if (chip != null && chip.ChipStatus == E_ChipStatus.Hint)
					{
						chip.StopHint();
					}
				}
			}
		}

		/// <summary>
		/// Reuses cachePosList to collect every position in a possible match, then stops hints on
		/// any hinting chip outside that set.
		/// </summary>
		private void HideHintChipsWithoutMatches(List<Pos2[]> possibleChipMatches)
		{
			cachePosList.Clear();

			foreach (Pos2[] posArray in possibleChipMatches)
			{
				cachePosList.AddRange(posArray);
			}

			Chip chip;
			Pos2 pos2 = Pos2.zeroPos;
			for (int col = 0; col < grid.ColCount; col++)
			{
				for (int row = 0; row < grid.RowCount; row++)
				{
					chip = grid.GetChip(col, row);
					if (chip != null && chip.ChipStatus == E_ChipStatus.Hint)
					{
						pos2.x = col;
						pos2.y = row;
						if (cachePosList.Contains(pos2) == false)
						{
							chip.StopHint();
						}
					}
				}
			}
		}



		/// <summary>
		/// Attack and defense only accumulate here, and each change raises an event with the new
		/// total.
		/// </summary>
		private void AddAttack(int value)
		{
			Round.Attack += value;
			onAttackChanged?.Invoke(Round.Attack);
		}

		private void AddDefense(int value)
		{
			Round.Defense += value;
			onDefenseChanged?.Invoke(Round.Defense);
		}
	}
}
