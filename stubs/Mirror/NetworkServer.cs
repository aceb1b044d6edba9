// Stand-in for Mirror's NetworkServer (host mode: the server and its one local client live in this process), written for
// Carbon's scripts; not Mirror's code. There is no transport: spawning registers objects, and ownership decides authority.
using System.Collections.Generic;
using UnityEngine;

namespace Mirror
{
    public static class NetworkServer
    {
        public static bool active { get; internal set; }
        // The host's own client: connected while the host runs.
        public static bool localClientActive { get; internal set; }
        public static NetworkConnection localConnection { get; internal set; }

        internal static readonly List<NetworkConnection> connections = new List<NetworkConnection>();
        private static readonly List<NetworkIdentity> spawned = new List<NetworkIdentity>();

        private static NetworkIdentity IdentityOf(GameObject obj)
        {
            NetworkIdentity identity = obj.GetComponent<NetworkIdentity>();
            return identity != null ? identity : obj.AddComponent<NetworkIdentity>();
        }

        public static void Spawn(GameObject obj, NetworkConnection ownerConnection = null)
        {
            if (obj == null || !active) return;   // without a server the object simply stays a local object
            NetworkIdentity identity = IdentityOf(obj);
            if (ownerConnection != null) identity.connectionToClient = ownerConnection;
            if (!spawned.Contains(identity)) spawned.Add(identity);
        }

        public static void Destroy(GameObject obj)
        {
            if (obj == null) return;
            NetworkIdentity identity = obj.GetComponent<NetworkIdentity>();
            if (identity != null) spawned.Remove(identity);
            Object.Destroy(obj);
        }

        public static bool AddPlayerForConnection(NetworkConnection conn, GameObject player)
        {
            if (conn == null || player == null || conn.identity != null) return false;
            NetworkIdentity identity = IdentityOf(player);
            conn.identity = identity;
            identity.connectionToClient = conn;
            Spawn(player, conn);
            return true;
        }

        public static bool ReplacePlayerForConnection(NetworkConnection conn, GameObject player, bool keepAuthority = false)
        {
            if (conn == null || player == null) return false;
            NetworkIdentity previous = conn.identity;
            NetworkIdentity identity = IdentityOf(player);
            conn.identity = identity;
            identity.connectionToClient = conn;
            Spawn(player, conn);
            if (previous != null && previous != identity && !keepAuthority) previous.connectionToClient = null;
            return true;
        }

        // Destroys the connection's player and every spawned object it owns.
        public static void DestroyPlayerForConnection(NetworkConnection conn)
        {
            foreach (NetworkIdentity identity in spawned.ToArray())
            {
                if (identity != null && identity.connectionToClient == conn) Destroy(identity.gameObject);
            }
            if (conn.identity != null) Destroy(conn.identity.gameObject);
            conn.identity = null;
        }

        // Stops the server and forgets everything; spawned objects that still exist are destroyed. Also a reset for tests.
        public static void Shutdown()
        {
            foreach (NetworkIdentity identity in spawned.ToArray())
            {
                if (identity != null) Object.Destroy(identity.gameObject);
            }
            spawned.Clear();
            connections.Clear();
            localConnection = null;
            localClientActive = false;
            active = false;
        }
    }
}
