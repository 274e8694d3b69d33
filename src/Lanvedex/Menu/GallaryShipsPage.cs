/*
 * Creates one ship item view for each entry in the data manager's ship table, stored by that
 * entry's key. Showing the page refreshes every view. Selecting a ship sends its id to the server
 * in a coroutine while a loading window is shown, then shows an error window or records the new
 * current ship and refreshes. Info clicks pass the key to listeners. Init must run before Show,
 * which walks the dictionary Init fills.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Lanvedex.UI;
using Lanvedex.Window;
using Lanvedex.Network;
using Lanvedex.Menu.GallaryShips;

namespace Lanvedex.Menu
{
    public class GallaryShipsPage : Page
    {
        /// <summary>
        /// Receives the ship table key, not the ship's Id.
        /// </summary>
        public Action<int> onInfoButtonClicked;

        #region UI Variables

        [SerializeField]
        private ShipItemView shipItemViewPrefab;

        #endregion

        Dictionary<int, ShipItemView> shipItemViews;

        #region Page Methods

        public override void Init()
        {
            base.Init();

            shipItemViews = new Dictionary<int, ShipItemView>(DataManager.Instance.Ships.Count);
            foreach (var ship in DataManager.Instance.Ships)
            {
                var newShipItemView = Instantiate(shipItemViewPrefab, shipItemViewPrefab.transform.parent);
                newShipItemView.onSelectButtonClicked = shipItemView_OnSelectButtonClicked;
                newShipItemView.onInfoButtonClicked = shipItemView_OnInfoButtonClicked;
                newShipItemView.Init(ship.Key, ship.Value);
                shipItemViews.Add(ship.Key, newShipItemView);
            }
            // The prefab serves as a template under the list's parent; it is removed after cloning
            // so it does not show as an extra item.
            Destroy(shipItemViewPrefab.gameObject);
        }

        public override void Show()
        {
            base.Show();

            UpdateData();
        }

        #endregion

        private void UpdateData()
        {
            foreach (var shipItemView in shipItemViews)
            {
                shipItemView.Value.UpdateData();
            }
        }


		private IEnumerator SendingShipCurrent(int shipId)
		{
			var loadingWindow = WindowManager.Instance.LoadWindow<LoadingWindow>();
			loadingWindow.Show();
			var request = NetworkController.Instance.SetShipCurrent(shipId);

			// Checked once per frame until the request finishes.
			while (!request.IsDone)
			{
				yield return null;
			}
			loadingWindow.Hide();

			if (request.IsError)
			{
				var errorWindow = WindowManager.Instance.LoadWindow<ErrorWindow>();
				errorWindow.onCloseButtonClicked += () => {
					errorWindow.Hide(false);
				};
				errorWindow.Show(request.ResponseCode, request.ResponseMessage);
			}
			else
			{
                DataManager.Instance.SetCurrShip(shipId);
                UpdateData();
            }
		}

		#region Events

		private void shipItemView_OnSelectButtonClicked(int key)
        {
            // The view reports the table key; the server call uses that entry's Id.
            StartCoroutine(SendingShipCurrent(DataManager.Instance.Ships[key].Id));
        }

        private void shipItemView_OnInfoButtonClicked(int key)
        {
            onInfoButtonClicked?.Invoke(key);
        }

        #endregion
    }
}
