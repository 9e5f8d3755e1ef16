/*
 * Keeps the last awakened instance in a static field so static Show and Hide can toggle it from
 * anywhere; the object starts hidden, and cancelling quits the quick online game.
 */
using UnityEngine;

public class ConnectingCancel : MonoBehaviour
{
    public static ConnectingCancel instance;

    void Awake()
    {
        instance = this;
        Hide();
    }

    public static void Hide()
    {
        if(instance != null)
        {
            instance.gameObject.SetActive(false);
        }
    }

    public static void Show()
    {
        if(instance != null)
        {
            instance.gameObject.SetActive(true);
        }
    }

    public void CancelConnection()
    {
        QuickOnlineGameManager.instance.QuitGame();
    }
}
