using UnityEngine;
using UnityEngine.UI;

namespace Lanvedex.UI
{
    /// <summary>
    /// Верхняя панель меню: ресурсы и бусты игрока, обновляются по событиям DataManager.
    /// </summary>
    public class TopBarView : MonoBehaviour
    {
        #region Inspector Fields

        [SerializeField]
        private Text silverText;
        [SerializeField]
        private Text goldText;
        [SerializeField]
        private Text woodText;
        [SerializeField]
        private Text ironText;
        [SerializeField]
        private Text cottonText;

        [Space]
        [SerializeField]
        private Text catchBoostText;
        [SerializeField]
        private Text cleanBoostText;
        [SerializeField]
        private Text shuffleBoostText;
        [SerializeField]
        private Text hintBoostText;

        #endregion

        #region MonoBehaviour Methods

        private void OnEnable()
        {
            DataManager.onSilverChenged += DataManager_OnSilverChenged;
            DataManager.onGoldChenged += DataManager_OnGoldChenged;
            DataManager.onWoodChenged += DataManager_OnWoodChenged;
            DataManager.onIronChenged += DataManager_OnIronChenged;
            DataManager.onCottonChenged += DataManager_OnCottonChenged;
            DataManager.onBoostChenged += DataManager_OnBoostChenged;

            DataManager_OnSilverChenged(DataManager.Instance.Silver);
            DataManager_OnGoldChenged(DataManager.Instance.Gold);
            DataManager_OnWoodChenged(DataManager.Instance.Wood);
            DataManager_OnIronChenged(DataManager.Instance.Iron);
            DataManager_OnCottonChenged(DataManager.Instance.Cotton);
            DataManager_OnBoostChenged(E_BoostType.Catch, DataManager.Instance.CatchBoost);
            DataManager_OnBoostChenged(E_BoostType.Clean, DataManager.Instance.CleanBoost);
            DataManager_OnBoostChenged(E_BoostType.Shuffle, DataManager.Instance.ShuffleBoost);
            DataManager_OnBoostChenged(E_BoostType.Hint, DataManager.Instance.HintBoost);
        }

        private void OnDisable()
        {
            DataManager.onSilverChenged -= DataManager_OnSilverChenged;
            DataManager.onGoldChenged -= DataManager_OnGoldChenged;
            DataManager.onWoodChenged -= DataManager_OnWoodChenged;
            DataManager.onIronChenged -= DataManager_OnIronChenged;
            DataManager.onCottonChenged -= DataManager_OnCottonChenged;
            DataManager.onBoostChenged -= DataManager_OnBoostChenged;
        }

        #endregion

        #region Methods

        public void Show()
        {
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        #endregion

        #region Events Methods

        private void DataManager_OnSilverChenged(int value)
        {
            silverText.text = value.ToString();
        }

        private void DataManager_OnGoldChenged(int value)
        {
            goldText.text = value.ToString();
        }

        private void DataManager_OnWoodChenged(int value)
        {
            woodText.text = value.ToString();
        }

        private void DataManager_OnIronChenged(int value)
        {
            ironText.text = value.ToString();
        }

        private void DataManager_OnCottonChenged(int value)
        {
            cottonText.text = value.ToString();
        }

        private void DataManager_OnBoostChenged(E_BoostType boostType, int value)
        {
            switch (boostType)
            {
                case E_BoostType.Catch:
                    catchBoostText.text = value.ToString();
                    break;
                case E_BoostType.Clean:
                    cleanBoostText.text = value.ToString();
                    break;
                case E_BoostType.Shuffle:
                    shuffleBoostText.text = value.ToString();
                    break;
                case E_BoostType.Hint:
                    hintBoostText.text = value.ToString();
                    break;
            }
        }

        #endregion
    }
}
