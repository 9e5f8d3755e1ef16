/*
 * Single-button message panel. Show localizes both texts, clears the button's runtime listeners,
 * adds the optional callback and then a listener that hides the panel, and activates it; SetInfo
 * changes only the texts.
 */
namespace UnityStandardAssets.Network
{
    using UnityEngine;
    using UnityEngine.Events;
    using UnityEngine.UI;

    public class LobbyInfoPanel : MonoBehaviour
    {
        public Text infoText;
		public Text buttonText;
		public Button singleButton;


		public bool isShown
		{
			get{ return gameObject.activeSelf; }
		}

		public void Show(string info, string buttonInfo, UnityAction buttonClbk)
		{
		    infoText.text = StringHelper.Localize(info);
			buttonText.text = StringHelper.Localize(buttonInfo);
			// Clearing first stops callbacks from earlier messages running again; the callback is
			// added before the hide listener, so it runs first.
			singleButton.onClick.RemoveAllListeners ();
			if (buttonClbk != null)
			{
				singleButton.onClick.AddListener (buttonClbk);
			}
			singleButton.onClick.AddListener (() => { gameObject.SetActive (false); });
			gameObject.SetActive (true);
		}

        public void SetInfo(string info, string buttonInfo)
        {
            infoText.text = StringHelper.Localize(info);
            buttonText.text = StringHelper.Localize(buttonInfo);
        }
    }
}
