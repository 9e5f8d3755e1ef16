using UnityEngine;
using System.Net.Sockets;
using System.Net;
using System.Text;

public class Broadcast : MonoBehaviour {
    private const string TVOS_BROADCAST = "TVOS";

    public const int listenPort = 11005;

    //It opens up a socket on your device and broadcasts to any devices on the same network on the port 11005
    public static void StartBroadcast()
    {
        try
        {
            //ip
            using Socket sender = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);

            sender.EnableBroadcast = true;
            string broadcast = "Broadcast";

            byte[] sendbuf = Encoding.ASCII.GetBytes(broadcast);

            IPEndPoint ep = new IPEndPoint(IPAddress.Broadcast, listenPort);
            sender.SendTo(sendbuf, ep);
        }
        catch (SocketException e)
        {
            // A socket failure is only logged, and the call returns normally.
            Debug.Log("Broadcast:StartBroadcast - Internet not available");
        }
    }
    [ContextMenu("TestBroadcast")]
    public void TestBroadcast()
    {
        StartBroadcast();
    }

}
