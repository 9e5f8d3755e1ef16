// Stand-in for Unity's legacy NetworkView: the view id and owner of a networked object, its RPCs and the component it keeps in sync.
namespace UnityEngine
{
	public sealed class NetworkView : Behaviour
	{
		/// <summary>The component whose state the owner sends about 15 times a second: a script (OnSerializeNetworkView), a Transform or a Rigidbody2D.</summary>
		public Component observed;

		internal int id;
		internal NetworkPlayer ownerPlayer;

		/// <summary>Views get their id as they are created: scene views in creation order, Network.Instantiate's from its owner's range.</summary>
		public NetworkView() { Network.Claim(this); }

		public NetworkViewID viewID { get { return new NetworkViewID(id); } }
		public NetworkPlayer owner { get { return ownerPlayer; } }
		public bool isMine { get { return ownerPlayer == Network.player; } }

		public void RPC(string name, RPCMode mode, params object[] args) { Network.SendRpc(this, name, mode, args); }
	}
}
