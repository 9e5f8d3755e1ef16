// Stands for the UNet weaver's generated members of OnlinePlaneController: CallRpcX sends RpcX to every client, NetworkX sets a SyncVar for sync.
public partial class OnlinePlaneController
{
    public int NetworktotalWinCount
    {
        get { return totalWinCount; }
        set { totalWinCount = value; }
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
