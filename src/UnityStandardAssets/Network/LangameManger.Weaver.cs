// Stands for the UNet weaver's generated members of LangameManger: CallRpcX sends RpcX to every client, NetworkX sets a SyncVar for sync.
namespace UnityStandardAssets.Network {

	public partial class LangameManger {
		/// <summary>
		/// Both properties read and write their fields, serverFlyerItemId and serverWorldIndex,
		/// with no check, so any int is stored as given.
		/// </summary>
		public int NetworkserverFlyerItemId {
			get { return serverFlyerItemId; }
			set { serverFlyerItemId = value; }
		}
		public int NetworkserverWorldIndex {
			get { return serverWorldIndex; }
			set { serverWorldIndex = value; }
		}

		/// <summary>
		/// Each Call method passes the Rpc method's name as a string, so renaming an Rpc method
		/// means changing its string here too.
		/// </summary>
		public void CallRpcPrepareRestartLanGame() { SendRPCInternal("RpcPrepareRestartLanGame"); }
		public void CallRpcPrepareEndLanGame() { SendRPCInternal("RpcPrepareEndLanGame"); }
		/// <summary>
		/// This is the only call here that carries an argument: the info text s goes along with the
		/// name.
		/// </summary>
		public void CallRpcShowGeneralInfo(string s) { SendRPCInternal("RpcShowGeneralInfo", s); }
		public void CallRpcHideGenralLabel() { SendRPCInternal("RpcHideGenralLabel"); }
		public void CallRpcDespawnAllEnemy() { SendRPCInternal("RpcDespawnAllEnemy"); }
		public void CallRpcTriggerEndLanGame() { SendRPCInternal("RpcTriggerEndLanGame"); }
		public void CallRpcShowTimer() { SendRPCInternal("RpcShowTimer"); }
		public void CallRpcHideTimer() { SendRPCInternal("RpcHideTimer"); }
		public void CallRpcResetStartTime() { SendRPCInternal("RpcResetStartTime"); }
		public void CallRpcSetEndTime() { SendRPCInternal("RpcSetEndTime"); }
	}
}
