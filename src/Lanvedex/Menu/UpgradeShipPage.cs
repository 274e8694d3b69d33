/*
 * Shows one ship's upgrade screen and sends create or upgrade requests for it. Show loads the ship
 * chosen by ShipKey from DataManager, binds it to the ship, info and price views, and calls
 * UpdateData, which refreshes the labels and enables the upgrade button only when the price view
 * reports nothing lacking. The upgrade button asks for confirmation and then runs a coroutine that
 * waits on the network request. On success or a failed roll, the coroutine updates DataManager,
 * calls UpdateData and shows the result. The drafts button passes a draft type and count to
 * whoever set onDraftsButtonClicked.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Lanvedex.Network;
using Lanvedex.Network.Response;
using Lanvedex.UI;
using Lanvedex.Window;

namespace Lanvedex.Menu
{
    public class UpgradeShipPage : Page
    {
        /// <summary>
        /// Must be set before Show, which uses it to index DataManager.Ships.
        /// </summary>
        public int ShipKey { private get; set; }

        [SerializeField]
        private ShipNameView shipNameView = default;

        [SerializeField]
        private Text chanceText = default;

        [SerializeField]
        private ShipInfo.ShipView shipView = default;

        [SerializeField]
        private UpgradeShip.UpgradeInfoView upgradeInfoView = default;

        [SerializeField]
        private UpgradeShip.UpgradePriceView upgradePriceView = default;

        [Space()]

        [SerializeField]
        private Button upgradeButton = default;

        [SerializeField]
        private Text upgradeButtonText = default;

        [SerializeField]
        private Button draftsButton = default;

        /// <summary>
        /// The ship being shown, taken again on every Show. Both click handlers read it when they
        /// run.
        /// </summary>
        private Ship currShip;

        public override bool IsShowTopBar => true;

        protected override void Start()
        {
            base.Start();

            // Listeners are added once, in Start, so they are not duplicated across repeated Show
            // calls.
            upgradeButton.onClick.AddListener(upgradeButton_OnClick);
            draftsButton.onClick.AddListener(draftsButton_OnClick);
        }

        public override void Show()
        {
            base.Show();

            currShip = Singleton<DataManager>.Instance.Ships[ShipKey];
            shipView.SetShip(currShip);
            upgradeInfoView.SetShip(currShip);
            upgradePriceView.SetShip(currShip);

            UpdateData();
        }

        private void UpdateData()
        {
            // A created ship shows its level-specific name, a current-ship marker, the upgrade
            // label and its upgrade chance. An uncreated ship shows its base name and the create
            // label, with no chance text.
            if (currShip.IsCreated)
            {
                shipNameView.SetText(ShipTypeResources.GetName(currShip.Key, currShip.Level), currShip == Singleton<DataManager>.Instance.CurrShip);
                upgradeButtonText.text = Singleton<Localization>.Instance.Get("button_upgrade");
                chanceText.text = Singleton<Localization>.Instance.Get("upgrade_ship_chance", currShip.ChanceUpgrade);
            }
            else
            {
                shipNameView.SetText(ShipTypeResources.GetName(currShip.Key), false);
                upgradeButtonText.text = Singleton<Localization>.Instance.Get("button_create");
                chanceText.text = "";
            }

            shipView.UpdateData();
            upgradeInfoView.UpdateData();
            upgradePriceView.UpdateData();

            // This must stay after upgradePriceView.UpdateData so that IsDeficiency reflects the
            // refreshed prices.
            upgradeButton.interactable = !upgradePriceView.IsDeficiency;
        }

        private IEnumerator Coroutine_SendingCreateShip(Ship ship)
        {
            // The loading window covers the screen while the request runs and is hidden before any
            // result or error window opens.
            var loadingWindow = SingletonMonoBehaviour<WindowManager>.Instance.LoadWindow<LoadingWindow>();
            loadingWindow.Show(true);

            // An uncreated ship is sent by its type Key, while upgrades below use the ship's Id.
            var request = SingletonMonoBehaviour<NetworkController>.Instance.CreateShip(ship.Key);
            // Polls once per frame until the request finishes.
            while (!request.IsDone)
                yield return null;

            loadingWindow.Hide(true);

            if (request.IsError)
            {
                var errorWindow = SingletonMonoBehaviour<WindowManager>.Instance.LoadWindow<ErrorWindow>();
                errorWindow.onCloseButtonClicked += () => { errorWindow.Hide(false); };
                errorWindow.Show(request.ResponseCode, request.ResponseMessage, 0f, false);
            }
            else
            {
                var response = request.GetResponse<CreateShipBody>();

                // The created ship and its skin are built from the response, and the skin's type
                // is looked up by type_id in DataManager.SkinTypes. UpdateData then switches the
                // page to its created-ship state.
                Singleton<DataManager>.Instance.CreateShip(DataExtensions.ToShipInfo(response.data.ship), DataExtensions.ToSkin(response.data.skin, Singleton<DataManager>.Instance.SkinTypes[response.data.skin.type_id]));
                UpdateData();

                var upgradeShipWindow = SingletonMonoBehaviour<WindowManager>.Instance.LoadWindow<UpgradeShipWindow>();
                upgradeShipWindow.onCloseButtonClicked += () => { upgradeShipWindow.Hide(true); };
                // The second argument is true here, as in the upgrade success path. A failed
                // upgrade roll passes false.
                upgradeShipWindow.Show(ship, true, true);
            }
        }

        private IEnumerator Coroutine_SendingUpgradeShip(Ship ship)
        {
            var loadingWindow = SingletonMonoBehaviour<WindowManager>.Instance.LoadWindow<LoadingWindow>();
            loadingWindow.Show(true);

            var request = SingletonMonoBehaviour<NetworkController>.Instance.UpgradeShip(ship.Id);
            while (!request.IsDone)
                yield return null;

            // Response code 308 counts as a failed upgrade roll, not an error, so its branch must
            // come before the plain IsError branch. Otherwise a failed roll would show the error
            // window instead.
            loadingWindow.Hide(true);

            // Upgrade failed
            if (request.IsError && request.ResponseCode == 308)
            {
                // The failure is still recorded through DataManager.UpgradeShip, with false,
                // before the result window opens.
                Singleton<DataManager>.Instance.UpgradeShip(ship, false);
                UpdateData();

                var upgradeShipWindow = SingletonMonoBehaviour<WindowManager>.Instance.LoadWindow<UpgradeShipWindow>();
                upgradeShipWindow.onCloseButtonClicked += () => { upgradeShipWindow.Hide(true); };
                upgradeShipWindow.Show(ship, false, true);
            }
            else if (request.IsError)
            {
                // Any other error leaves DataManager untouched and only reports the code and
                // message.
                var errorWindow = SingletonMonoBehaviour<WindowManager>.Instance.LoadWindow<ErrorWindow>();
                errorWindow.onCloseButtonClicked += () => { errorWindow.Hide(false); };
                errorWindow.Show(request.ResponseCode, request.ResponseMessage, 0f, false);
            }
            else
            {
                Singleton<DataManager>.Instance.UpgradeShip(ship, true);
                UpdateData();

                var upgradeShipWindow = SingletonMonoBehaviour<WindowManager>.Instance.LoadWindow<UpgradeShipWindow>();
                upgradeShipWindow.onCloseButtonClicked += () => { upgradeShipWindow.Hide(true); };
                upgradeShipWindow.Show(ship, true, true);
            }
        }


        #region Callback
        private void upgradeButton_OnClick()
        {
            SingletonMonoBehaviour<AudioManager>.Instance.PlaySound("Sounds/Click");

            // There are three cases: an uncreated ship asks to confirm creation, a ship below
            // LEVEL_MAX asks to confirm an upgrade, and a ship at the maximum level only shows a
            // message.
            if (!currShip.IsCreated)
            {
                var messageWindow = SingletonMonoBehaviour<WindowManager>.Instance.LoadWindow<MessageWindow>();
                messageWindow.onCloseButtonClicked += () =>
                {
                    messageWindow.Hide(true);
                };
                messageWindow.onOkButtonClicked += () =>
                {
                    messageWindow.Hide(false);

                    // The coroutine gets currShip as it is when OK is pressed.
                    StartCoroutine(Coroutine_SendingCreateShip(currShip));
                };
                messageWindow.Show(Singleton<Localization>.Instance.Get("window_confirm_title"), Singleton<Localization>.Instance.Get("window_confirm_create_ship", ShipTypeResources.GetName(currShip.Key)), true);
            }
            else if (currShip.Level < Ship.LEVEL_MAX)
            {
                var messageWindow = SingletonMonoBehaviour<WindowManager>.Instance.LoadWindow<MessageWindow>();
                messageWindow.onCloseButtonClicked += () =>
                {
                    messageWindow.Hide(true);
                };
                messageWindow.onOkButtonClicked += () =>
                {
                    messageWindow.Hide(false);

                    StartCoroutine(Coroutine_SendingUpgradeShip(currShip));
                };
                messageWindow.Show(Singleton<Localization>.Instance.Get("window_confirm_title"), Singleton<Localization>.Instance.Get("window_confirm_upgrade_ship", ShipTypeResources.GetName(currShip.Key)), true);
            }
            else
            {
                var messageWindow = SingletonMonoBehaviour<WindowManager>.Instance.LoadWindow<MessageWindow>();
                // This message has only an OK handler and no close handler.
                messageWindow.onOkButtonClicked += () =>
                {
                    messageWindow.Hide(true);
                };
                messageWindow.Show(Singleton<Localization>.Instance.Get("window_message_title"), Singleton<Localization>.Instance.Get("window_ship_level_max_message", ShipTypeResources.GetName(currShip.Key)), true);
            }
        }

        private void draftsButton_OnClick()
        {
            SingletonMonoBehaviour<AudioManager>.Instance.PlaySound("Sounds/Click2");
            // The count is the drafts still missing when the price view reports a draft shortfall.
            // It uses the upgrade price for a created ship and the create price otherwise, minus
            // the drafts owned. For example, a price of 5 with 2 owned sends 3. Otherwise the
            // count is 1. Nothing happens when no handler is set.
            onDraftsButtonClicked?.Invoke(currShip.DraftTypeId, upgradePriceView.IsDraftDeficiency ? (currShip.IsCreated ? currShip.PriceUpgradeDraft : currShip.PriceCreateDraft) - Singleton<DataManager>.Instance.Drafts[currShip.DraftTypeId].Count : 1);
        }

        /// <summary>
        /// Set by the owner of this page and receives the draft type id and a draft count.
        /// </summary>
        public Action<int, int> onDraftsButtonClicked = default;
        #endregion
    }
}
