// Stand-in for Mirror's NetworkIdentity, NetworkBehaviour and NetworkConnection (host mode: server and the one local client
// in one process), written for Carbon's scripts; not Mirror's code.
using UnityEngine;

namespace Mirror
{
    public class NetworkIdentity : MonoBehaviour
    {
        // The connection that owns this object (its player or an object spawned with an owner); null if the server owns it.
        public NetworkConnection connectionToClient { get; internal set; }

        /// <summary>
        /// In this stub every object reads as server while the server runs. In Mirror, isServer is
        /// true only once the server has spawned the object.
        /// </summary>
        public bool isServer => NetworkServer.active;
        public bool isClient => NetworkServer.localClientActive;
        // Only the local connection's own player object.
        public bool isLocalPlayer => hasAuthority && connectionToClient.identity == this;
        // Any object owned by the local connection.
        public bool hasAuthority => isClient && connectionToClient != null && connectionToClient.isLocal && connectionToClient.isConnected;
    }

    public class NetworkBehaviour : MonoBehaviour
    {
        public NetworkIdentity netIdentity => GetComponent<NetworkIdentity>();
        public bool isServer => NetworkServer.active;
        public bool isClient => NetworkServer.localClientActive;
        public bool isLocalPlayer { get { NetworkIdentity id = netIdentity; return id != null && id.isLocalPlayer; } }
        public bool hasAuthority { get { NetworkIdentity id = netIdentity; return id != null && id.hasAuthority; } }
        public NetworkConnection connectionToClient { get { NetworkIdentity id = netIdentity; return id != null ? id.connectionToClient : null; } }
    }

    public class NetworkConnection
    {
        public readonly int connectionId;
        // The connection's player object (null until one is added).
        public NetworkIdentity identity { get; internal set; }
        public bool isConnected { get; internal set; } = true;
        // True for the host's own client.
        internal readonly bool isLocal;

        internal NetworkConnection(int connectionId, bool isLocal)
        {
            this.connectionId = connectionId;
            this.isLocal = isLocal;
        }

        // Drops the connection: the server forgets it (OnServerDisconnect, whose base destroys its player) and, for the
        // host's own connection, the local client goes down too (OnClientDisconnect).
        public void Disconnect()
        {
            if (!isConnected) return;
            isConnected = false;
            NetworkServer.connections.Remove(this);
            if (isLocal && NetworkServer.localConnection == this)
            {
                NetworkServer.localConnection = null;
                NetworkServer.localClientActive = false;
            }
            NetworkManager manager = NetworkManager.singleton;
            if (manager == null)
            {
                NetworkServer.DestroyPlayerForConnection(this);
                return;
            }
            manager.OnServerDisconnect(this);
            if (isLocal) manager.OnClientDisconnect(this);
        }

        public override string ToString() => $"connection({connectionId})";
    }
}
