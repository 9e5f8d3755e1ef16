using UnityEngine;
using System.Collections;
using System.Net.Sockets;
using System.Net;
using System.Threading;
using System.Text;
using UnityStandardAssets.Network;

public class BroadcastListener : MonoBehaviour
{
    public string GetHostAddress()
    {
        return hostAddress;
    }
    private string hostAddress;

    // Detect broadcast message and fill value into hostAddress, then close Listener
    public IEnumerator GetHostIP()
    {
        hostAddress = null;

        Thread listenThread = new Thread(StartListener);
        listenThread.Start();

        // Gives up after 3 seconds of game time by closing the socket, which ends the thread's receive.
        float timeout = Time.time + 3f;
        while (hostAddress == null)
        {
            if (Time.time > timeout)
            {
                CloseListener();
                break;
            }
            yield return null;
        }
        if(LobbyManager.isTVOSConnection)
        {
            LobbyManager.SetConnection();
        }
    }

    //If someone is broadcasting on the correct port number we attempt to catch the broadcast and get the IP
    public void StartListener()
    {
        udpClient = new UdpClient(Broadcast.listenPort);
        IPEndPoint groupEP = new IPEndPoint(IPAddress.Any, Broadcast.listenPort);

        try
        {
            byte[] receivedBytes = udpClient.Receive(ref groupEP);
            // A socket closed at the timeout can end the receive with no datagram and no sender: no address then.
            if (groupEP.Port == 0) return;
            string message = Encoding.ASCII.GetString(receivedBytes);
            // The payload text only sets the connection-type flag; the address comes from the
            // sender endpoint.
            LobbyManager.isTVOSConnection = message == "TVOS";
            hostAddress = groupEP.Address.ToString();
        }
        catch (ThreadAbortException e)
        {
            Debug.LogWarning("BoardcastListener:StartListener - Listener thread aborted.");
        }
        catch (System.Exception e)
        {
            Debug.LogWarning("BoardcastListener:StartListener - " + e.ToString());
        }
        // Runs after a datagram, an abort or an error, so the port is always released here.
        CloseListener();
    }

    public void CloseListener()
    {
        udpClient.Close();
    }

    UdpClient udpClient;
}
