/*
 * Debug panel that shows the current match's id, status and silver reward in the centre text, the
 * player's nickname, stars and round stats on the left, and the opponent's on the right. It
 * rebuilds all three texts from the DataManager singleton's match at Start and on each button
 * click, and from the match passed by GameController.onMatchChenged while the component is
 * enabled. The button flips isShow, which shows or hides all three texts together.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Lanvedex.Game.UI
{
    public class TestGUI : MonoBehaviour
    {
        [SerializeField] private Button toggleButton;
        [SerializeField] private Text leftText;
        [SerializeField] private Text centerText;
        [SerializeField] private Text rightText;

        [Space]
        [SerializeField] private bool isShow;

        private void OnEnable()
        {
            // Paired with the removal in OnDisable, so the static event only reaches this
            // component while it is enabled.
            GameController.onMatchChenged += GameController_OnMatchChenged;
        }

        private void OnDisable()
        {
            GameController.onMatchChenged -= GameController_OnMatchChenged;
        }

        private void Start()
        {
            toggleButton.onClick.AddListener(toggleButton_OnClick);
            // Fills the texts once at startup from the stored match, without waiting for a change
            // event.
            UpdateData(Singleton<DataManager>.Instance.Match);
        }

        private void UpdateData(Match match)
        {
            // Visibility is applied before the texts are rebuilt, and the text is rebuilt even
            // while hidden, so showing the panel again displays current data.
            leftText.gameObject.SetActive(isShow);
            centerText.gameObject.SetActive(isShow);
            rightText.gameObject.SetActive(isShow);

            centerText.text = "Id: " + match.Id + "\n";
            centerText.text += "Status: " + match.MatchStatus + "\n";
            centerText.text += "Silver: " + match.RewardSilver + "\n";

            var playerInfo = match.PlayerInfo;
            // Plain assignment clears the previous contents; every later line appends to it.
            leftText.text = playerInfo.Nickname + "\n";
            leftText.text += "Stars: " + playerInfo.Rank.TotalStars + "\n";

            var playerResult = match.PlayerRoundResult;
            // Round stats are appended only when a result exists; otherwise the side shows just
            // nickname and stars.
            if (playerResult != null)
            {
                leftText.text += "\n";
                leftText.text += "Status: " + playerResult.PlayerStatus + "\n";
                leftText.text += "Attack: " + playerResult.Attack + "\n";
                leftText.text += "Defense: " + playerResult.Defense + "\n";
                leftText.text += "Dodge: " + playerResult.DodgeAttack + "\n";
                leftText.text += "Hp: " + playerResult.Hp + "\n";
                leftText.text += "HpLeft: " + playerResult.HpLeft + "\n";
                leftText.text += "HpAdd: " + playerResult.HpAdd + "\n";
                leftText.text += "Heart: " + playerResult.IsHeartBuff + "\n";
                leftText.text += "Octopus: " + playerResult.IsOctopusBuff + "\n";
                leftText.text += "Parrot: " + playerResult.IsParrotBuff + "\n";
            }

            // The same locals are reused for the opponent, filling the right text the same way as
            // the left.
            playerInfo = match.OpponentInfo;
            rightText.text = playerInfo.Nickname + "\n";
            rightText.text += "Stars: " + playerInfo.Rank.TotalStars + "\n";

            playerResult = match.OpponentRoundResult;
            if (playerResult != null)
            {
                rightText.text += "\n";
                rightText.text += "Status: " + playerResult.PlayerStatus + "\n";
                rightText.text += "Attack: " + playerResult.Attack + "\n";
                rightText.text += "Defense: " + playerResult.Defense + "\n";
                rightText.text += "Dodge: " + playerResult.DodgeAttack + "\n";
                rightText.text += "Hp: " + playerResult.Hp + "\n";
                rightText.text += "HpLeft: " + playerResult.HpLeft + "\n";
                rightText.text += "HpAdd: " + playerResult.HpAdd + "\n";
                rightText.text += "Heart: " + playerResult.IsHeartBuff + "\n";
                rightText.text += "Octopus: " + playerResult.IsOctopusBuff + "\n";
                rightText.text += "Parrot: " + playerResult.IsParrotBuff + "\n";
            }
        }

        private void GameController_OnMatchChenged(Match match)
        {
            UpdateData(match);
        }

        private void toggleButton_OnClick()
        {
            // Flips visibility, then rebuilds so the new state is applied to all three texts at
            // once.
            isShow = !isShow;
            UpdateData(Singleton<DataManager>.Instance.Match);
        }
    }
}
