// Stands for the UNet weaver's generated members of OnlinePlaneController: CallCmdX sends CmdX to the server, CallRpcX sends RpcX to every client, NetworkX sets a SyncVar for sync.
using UnityEngine;

public partial class OnlinePlaneController
{
    public int NetworktotalWinCount
    {
        get { return totalWinCount; }
        set { totalWinCount = value; }
    }

    public void CallCmdDoDying()
    {
        SendCommandInternal("CmdDoDying");
    }

    public void CallCmdDoRevive()
    {
        SendCommandInternal("CmdDoRevive");
    }

    public void CallCmdSetReadyToPlay()
    {
        SendCommandInternal("CmdSetReadyToPlay");
    }

    public void CallCmdHitForceChange(Vector2 force)
    {
        SendCommandInternal("CmdHitForceChange", force);
    }

    public void CallCmdAddHitForce(byte shipNum, Vector2 force)
    {
        SendCommandInternal("CmdAddHitForce", shipNum, force);
    }

    public void CallRpcDoDying()
    {
        SendRPCInternal("RpcDoDying");
    }

    public void CallRpcDoRevive()
    {
        SendRPCInternal("RpcDoRevive");
    }

    public void CallRpcResetOnlinePlane()
    {
        SendRPCInternal("RpcResetOnlinePlane");
    }

    public void CallRpcHidePlane()
    {
        SendRPCInternal("RpcHidePlane");
    }

    public void CallRpcShowPlane()
    {
        SendRPCInternal("RpcShowPlane");
    }

    public void CallRpcResetLanGamePos()
    {
        SendRPCInternal("RpcResetLanGamePos");
    }
}
