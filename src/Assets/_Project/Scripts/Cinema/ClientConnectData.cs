/*
 * Holds the endpoint of a discovered server so it can be joined later.
 */
using UnityEngine;
using System.Net;
using Assets.Plugins.Syvavik.Utils;

public class ClientConnectData
{
    public IPEndPoint endPoint;
}
