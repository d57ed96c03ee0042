// Stand-in for the SteamManager script of Steamworks.NET: the component Game adds; no Steam client is started.
using UnityEngine;

public class SteamManager : MonoBehaviour
{
}
