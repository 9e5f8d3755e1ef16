// Stands for the UNet weaver's generated members of UIEndingPanel: CallRpcX sends RpcX to every client (a host runs it too).
public partial class UIEndingPanel
{
    public void CallRpcShowEndingPanel(int winnerNum)
    {
        SendRPCInternal("RpcShowEndingPanel", winnerNum);
    }

    public void CallRpcHideEndingPanel()
    {
        SendRPCInternal("RpcHideEndingPanel");
    }

    public void CallRpcShowRoundWinnerPanel(int roundWinnerNum)
    {
        SendRPCInternal("RpcShowRoundWinnerPanel", roundWinnerNum);
    }

    public void CallRpcHideRoundWinnerPanel()
    {
        SendRPCInternal("RpcHideRoundWinnerPanel");
    }
}
