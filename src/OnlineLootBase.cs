/*
 * Base class for network loot. Collecting plays the collect animation on every peer. Only the
 * server removes the object's buffered RPCs and destroys it.
 */
using UnityEngine;

public class OnlineLootBase : MonoBehaviour
{
    [SerializeField]
    protected SpriteRenderer myIcon;
    [SerializeField]
    protected Animation myAnim;

    public virtual void DoLoot(MSOnlinePlane lootPlayer)
    {
        RPCPlayCollectAnim();
    }

    public void DestorySelf()
    {
        if (Network.isServer)
        {
            Network.RemoveRPCs(GetComponent<NetworkView>().viewID);
            Network.Destroy(gameObject);
        }
    }

    [RPC]
    public void RPCPlayCollectAnim()
    {
        PlayCollectAnim();

        // Only the owner re-sends the call, buffered so that later joiners also see it. Receivers
        // do not send it again, so the call does not loop.
        if (GetComponent<NetworkView>().isMine)
        {
            //Send to all previous exist players.
            GetComponent<NetworkView>().RPC("RPCPlayCollectAnim", RPCMode.OthersBuffered);
        }
    }

    public void PlayCollectAnim()
    {
        myAnim.Play("CollectOnlineLoot");
    }
}
