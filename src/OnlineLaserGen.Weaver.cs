// Stands for the UNet weaver's generated member of OnlineLaserGen: CallRpcX sends RpcX to every client (a host runs it too).
public partial class OnlineLaserGen
{
    public void CallRpcOnlineBrustGenerate(int seed)
    {
        SendRPCInternal("RpcOnlineBrustGenerate", seed);
    }
}
