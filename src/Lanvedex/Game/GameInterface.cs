/*
 * Drives the battle screen's display from game events. While enabled it listens to static
 * GameProcess events, and Init points the battle ships' callbacks straight at the player and
 * opponent views. At round start it fills in the timer, round number, stats, lucky chip sprite and
 * octopus background, then shows the round-number panel and, after a real-time delay, the start
 * panel. Collected chip matches spawn pooled floating texts and pooled collection effects that fly
 * to the player's stat icons. Boost buttons play a click sound and raise onBoostButtonClicked, and
 * SetBoost updates their counts from outside.
 */
using System;
using System.Collections;
using Lanvedex.Game.Battle;
using Lanvedex.Game.UI;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace Lanvedex.Game
{
    public class GameInterface : MonoBehaviour
    {
        [SerializeField]
        private GameObject parentGO;
        [SerializeField]
        private TextFly textFlyPrefab;
        [SerializeField]
        private CollectionEffect collectionEffectPrefab;

        [Space, SerializeField]
        private BattleHandler battleHandler;
        public BattleHandler BattleHandler => battleHandler;

        [Space, SerializeField]
        private PlayerView playerView;
        [SerializeField]
        private PlayerView opponentView;
        
        [SerializeField]
        private Text timerText;
        [SerializeField]
        private Text roundText;
        [SerializeField]
        private Image luckyChipImage;
        [SerializeField]
        private Sprite[] chipSprites;
        [SerializeField]
        private OctopusBackground octopusBackground;

        [Space, SerializeField]
        private Button catchBoostButton;
        [SerializeField]
        private Button cleanBoostButton;
        [SerializeField]
        private Button shuffleBoostButton;
        [SerializeField]
        private Button hintBoostButton;
        [SerializeField]
        private Text catchBoostText;
        [SerializeField]
        private Text cleanBoostText;
        [SerializeField]
        private Text shuffleBoostText;
        [SerializeField]
        private Text hintBoostText;

        [Space, SerializeField]
        private RoundNumberFlyPanel roundNumberFlyPanel;
        [SerializeField]
        private FlyPanel startFlyPanel;
        [SerializeField]
        private FlyPanel noMoreStepsFlyPanel;
        [SerializeField]
        private FlyPanel timeUpFlyPanel;
        [SerializeField]
        private FlyPanel waitOpponentFlyPanel;
        public FlyPanel WaitOpponentFlyPanel => waitOpponentFlyPanel;
        [SerializeField]
        private FlyPanel fightFlyPanel;
        public FlyPanel FightFlyPanel => fightFlyPanel;

        /// <summary>
        /// Static, so any listener can subscribe without a reference to this object. It is raised
        /// once per click with the clicked button's boost type, or skipped when nobody listens.
        /// </summary>
        public static event Action<E_BoostType> onBoostButtonClicked;

        private void Awake()
        {
            // The lucky chip icon stays hidden until the first round start turns it on.
            luckyChipImage.gameObject.SetActive(false);
        }

        /// <summary>
        /// Every subscription here is removed in OnDisable. The playerView method groups
        /// unsubscribe correctly because delegates with the same target and method compare equal.
        /// </summary>
        private void OnEnable()
        {
            GameProcess.onRoundBeforeStarted += GameProcess_OnRoundBeforeStarted;
            GameProcess.onRoundBeforeEnded += GameProcess_OnRoundBeforeEnded;
            GameProcess.onRoundEnded += GameProcess_OnRoundEnded;
            GameProcess.onNoMoreSteps += GameProcess_OnNoMoreSteps;
            GameProcess.onRoundTimeChanged += GameProcess_OnRoundTimerChanged;
            GameProcess.onChipMatchCollected += GameProcess_OnChipMatchCollected;
            GameProcess.onDebuffDisabled += GameProcess_OnDebuffDisabled;
            GameProcess.onAttackChanged += playerView.SetAttack;
            GameProcess.onDefenseChanged += playerView.SetDefense;
        }

        private void OnDisable()
        {
            GameProcess.onRoundBeforeStarted -= GameProcess_OnRoundBeforeStarted;
            GameProcess.onRoundBeforeEnded -= GameProcess_OnRoundBeforeEnded;
            GameProcess.onRoundEnded -= GameProcess_OnRoundEnded;
            GameProcess.onNoMoreSteps -= GameProcess_OnNoMoreSteps;
            GameProcess.onRoundTimeChanged -= GameProcess_OnRoundTimerChanged;
            GameProcess.onChipMatchCollected -= GameProcess_OnChipMatchCollected;
            GameProcess.onDebuffDisabled -= GameProcess_OnDebuffDisabled;
            GameProcess.onAttackChanged -= playerView.SetAttack;
            GameProcess.onDefenseChanged -= playerView.SetDefense;
        }

        /// <summary>
        /// Button listeners are added, not replaced, so each extra call to Init adds one more
        /// handler per button. A single click then raises onBoostButtonClicked once per handler.
        /// </summary>
        public void Init(PlayerInfo playerInfo, PlayerInfo opponentInfo)
        {
            catchBoostButton.onClick.AddListener(() => boostButton_OnClick(E_BoostType.Catch));
            cleanBoostButton.onClick.AddListener(() => boostButton_OnClick(E_BoostType.Clean));
            shuffleBoostButton.onClick.AddListener(() => boostButton_OnClick(E_BoostType.Shuffle));
            hintBoostButton.onClick.AddListener(() => boostButton_OnClick(E_BoostType.Hint));

            battleHandler.Init(playerInfo, opponentInfo);

            // Ship callbacks are assigned with "=", so each replaces whatever delegate the ship
            // held before. The opponent ship gets only HP and buff callbacks, so its attack,
            // defense, miss and dodge changes are not shown by these views.
            battleHandler.PlayerShip.onShipBonus = playerView.ShipBonus;
            battleHandler.PlayerShip.onMiss = playerView.Miss;
            battleHandler.PlayerShip.onDodge = playerView.Dodge;
            battleHandler.PlayerShip.onHpChanged = playerView.SetHp;
            battleHandler.PlayerShip.onAttackChanged = playerView.SetAttack;
            battleHandler.PlayerShip.onDefenseChanged = playerView.SetDefense;
            battleHandler.PlayerShip.onShowBuff = playerView.ShowBuff;
            battleHandler.PlayerShip.onHideBuff = playerView.HideBuff;

            battleHandler.OpponentShip.onHpChanged = opponentView.SetHp;
            battleHandler.OpponentShip.onShowBuff = opponentView.ShowBuff;
            battleHandler.OpponentShip.onHideBuff = opponentView.HideBuff;

            // This runs after battleHandler.Init so that MaxHp is read from the ships that call
            // has set up.
            playerView.Init(playerInfo, battleHandler.PlayerShip.MaxHp);
            opponentView.Init(opponentInfo, battleHandler.OpponentShip.MaxHp);
            octopusBackground.Hide(false);
        }

        /// <summary>
        /// Any boost type not listed in the switch leaves every button unchanged.
        /// </summary>
        public void SetBoost(E_BoostType boostType, int value, bool isActive)
        {
            switch (boostType)
            {
                case E_BoostType.Catch:
                    catchBoostButton.interactable = isActive;
                    // After the interactable change, the image is resized to its sprite's pixel
                    // size.
                    catchBoostButton.image.SetNativeSize();
                    catchBoostText.text = value.ToString();
                    break;
                case E_BoostType.Clean:
                    cleanBoostButton.interactable = isActive;
                    cleanBoostButton.image.SetNativeSize();
                    cleanBoostText.text = value.ToString();
                    break;
                case E_BoostType.Shuffle:
                    shuffleBoostButton.interactable = isActive;
                    shuffleBoostButton.image.SetNativeSize();
                    shuffleBoostText.text = value.ToString();
                    break;
                case E_BoostType.Hint:
                    hintBoostButton.interactable = isActive;
                    hintBoostButton.image.SetNativeSize();
                    hintBoostText.text = value.ToString();
                    break;
            }
        }

        private void ShowFlyText(string text, Vector3 position)
        {
            // Texts come from the object pool and are parented under parentGO. Position and
            // animation are left to TextFly.Show.
            TextFly textFly = ObjectPool.Spawn(textFlyPrefab, parentGO.transform);
            textFly.Show(text, position);
        }

        private void GameProcess_OnRoundTimerChanged(float timeLeft)
        {
            // Flooring the ticking timer shows 29 for 29.4 seconds left. The round-start text
            // rounds up instead and would show 30.
            timerText.text = Mathf.FloorToInt(timeLeft).ToString();
        }

        private void GameProcess_OnRoundBeforeStarted(Round round)
        {
            StartCoroutine(RoundBeforeStarted(round));
        }
        /// <summary>
        /// Runs as a coroutine so the start panel can wait for the round-number panel without
        /// blocking the frame.
        /// </summary>
        IEnumerator RoundBeforeStarted(Round round)
        {
            timerText.text = Mathf.CeilToInt(round.TimeLeft).ToString();
            roundText.text = round.Number.ToString();
            playerView.SetAttack(round.Attack);
            playerView.SetDefense(round.Defense);
            
            luckyChipImage.gameObject.SetActive(true);
            // The enum value is used directly as the index, so chipSprites needs an entry at every
            // lucky chip type's integer value.
            luckyChipImage.sprite = chipSprites[(int)round.LuckyChipType];

            // The background is shown or hidden every round, so a debuff left over from the
            // previous round does not carry into the next.
            if (round.IsDebuffContains(E_ChipType.OctopusBuff))
                octopusBackground.Show();
            else octopusBackground.Hide(false);

            roundNumberFlyPanel.ShowAndHide(round.Number, round.IsFinal, 0.8f);
            // This is real-time waiting, so it is unaffected by Time.timeScale. The start panel
            // appears 1.8 seconds after the round-number panel, which was given 0.8.
            yield return new WaitForSecondsRealtime(1.8f);
            startFlyPanel.ShowAndHide(1);
        }

        private void GameProcess_OnRoundBeforeEnded()
        {
            // The time-up panel stays up until onRoundEnded hides it. Buff icons on both views are
            // cleared as the round ends.
            timeUpFlyPanel.Show();
            playerView.HideBuffs();
            opponentView.HideBuffs();
        }

        private void GameProcess_OnRoundEnded()
        {
            timeUpFlyPanel.Hide();
        }
        
        private void GameProcess_OnChipMatchCollected(ChipMatchInfo chipMatchInfo)
        {
            // Each shown label moves the position up 65 more units, so labels stack. Example: with
            // combo 2 and multiplication 3, the combo text sits at +65 and "x3" at +130. With only
            // a multiplier, "x3" sits at +65.
            Vector3 textPosition = chipMatchInfo.middleChipsPosition;

            if (chipMatchInfo.combo > 0)
            {
                textPosition.y += 65;
                ShowFlyText(Localization.Instance.Get("game_combo", chipMatchInfo.combo), textPosition);
            }

            if (chipMatchInfo.multiplication > 1)
            {
                textPosition.y += 65;
                ShowFlyText($"x{chipMatchInfo.multiplication}", textPosition);
            }

            // One effect is spawned per chip and per stat. A chip that counts for both attack and
            // defense sends two effects, with 0 and 1 passed to Show. Each effect makes its stat
            // icon play once when it arrives.
            foreach (Vector3 chipPosition in chipMatchInfo.chipPositions)
            {
                if (chipMatchInfo.isAttack)
                {
                    CollectionEffect collectionEffect = ObjectPool.Spawn(collectionEffectPrefab);
                    collectionEffect.onTrackEnded = () => playerView.AttackStatIcon.PlaySingle();
                    collectionEffect.Show(chipPosition, playerView.AttackStatIcon.transform.position, 0);
                }
                
                if (chipMatchInfo.isDefense)
                {
                    CollectionEffect collectionEffect = ObjectPool.Spawn(collectionEffectPrefab);
                    collectionEffect.onTrackEnded = () => playerView.DefenseStatIcon.PlaySingle();
                    collectionEffect.Show(chipPosition, playerView.DefenseStatIcon.transform.position, 1);
                }
            }
        }
        
        private void GameProcess_OnDebuffDisabled(E_ChipType chipType)
        {
            // Only the octopus debuff affects the background here. It passes true, unlike the
            // false used in Init and at round start.
            if (chipType == E_ChipType.OctopusBuff)
                octopusBackground.Hide(true);
        }
        
        private void GameProcess_OnNoMoreSteps()
        {
            StartCoroutine(ShowNoMoreSteps());
        }

        private IEnumerator ShowNoMoreSteps()
        {
            // Waits 0.2 real-time seconds before showing the no-more-steps panel for 1.
            yield return new WaitForSecondsRealtime(0.2f);
            noMoreStepsFlyPanel.ShowAndHide(1);
        }

        private void boostButton_OnClick(E_BoostType boostType)
        {
            // The click sound plays before listeners are notified, even when no one is subscribed.
            SingletonMonoBehaviour<AudioManager>.Instance.PlaySound("Sounds/Click");
            onBoostButtonClicked?.Invoke(boostType); 
        }
    }
}
