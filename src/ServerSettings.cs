/*
 * Holds the base URL that server requests, such as NetworkChecker's ping, are built from.
 */
using UnityEngine;

public class ServerSettings
{
    public static string DOMAIN = "http://203.0.113.10/api/";
}
