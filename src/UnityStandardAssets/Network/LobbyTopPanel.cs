namespace UnityStandardAssets.Network
{
    using UnityEngine;

    /// <summary>
    /// The bar above the lobby's panels; hidden while a game is played.
    /// </summary>
    public class LobbyTopPanel : MonoBehaviour
    {
        public void ToggleVisibility(bool visible)
        {
            gameObject.SetActive(visible);
        }
    }
}
