namespace UnityStandardAssets.Network
{
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// The lobby's player list and its shared buttons (colour, ready, rounds), used by the LAN lobby
    /// and by the master-server match, whose player rows are placed under the list's content.
    /// </summary>
    public class LobbyPlayerList : MonoBehaviour
    {
        public static LobbyPlayerList instance;

        public RectTransform playerListContentTransform;
        public Button colorButton;
        public Button readyButton;
        public Button gameRoundsMinusButton;
        public Button gameRoundsPlusButton;
        public Text gameRoundsText;
        public GameObject helpInfoGO;

        public int gameRounds = 3;

        void OnEnable()
        {
            instance = this;
        }

        public void UpdateGameRounds(int rounds)
        {
            gameRounds = rounds;
            gameRoundsText.text = rounds.ToString();
        }

        /// <summary>
        /// Only the host may change the number of rounds.
        /// </summary>
        public void ToggleRoundButtons(bool enable)
        {
            gameRoundsMinusButton.interactable = enable;
            gameRoundsPlusButton.interactable = enable;
        }

        public static void CheckAndHideHelpInfo()
        {
            if (instance != null && instance.helpInfoGO.activeSelf)
            {
                instance.helpInfoGO.SetActive(false);
            }
        }
    }
}
