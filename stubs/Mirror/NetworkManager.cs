// Stand-in for Mirror's NetworkManager in host mode (server and local client in one process), written for Carbon's
// scripts; not Mirror's code. The virtual callbacks have the forms NetworkManagerLobby overrides and calls.
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Mirror
{
    public class NetworkManager : MonoBehaviour
    {
        public static NetworkManager singleton;

        public int maxConnections = 4;
        // Loaded when the host, server or client stops, if set (a scene path, as a [Scene] field holds it).
        [Scene] public string offlineScene = "";

        // Connections that have a player object.
        public int numPlayers => NetworkServer.connections.Count(c => c.identity != null);

        public virtual void Awake()
        {
            // In this stub a later manager simply replaces the singleton. Mirror instead destroys
            // the second manager when the first persists across scenes.
            singleton = this;
            DontDestroyOnLoad(gameObject);
        }

        public void StartHost()
        {
            if (NetworkServer.active) return;
            NetworkServer.active = true;
            StartClient();
        }

        // Connects the local client to the server in this process; with no server running the attempt fails.
        public void StartClient()
        {
            if (NetworkServer.localClientActive) return;
            var conn = new NetworkConnection(0, isLocal: true);
            if (!NetworkServer.active)
            {
                conn.isConnected = false;
                OnClientDisconnect(conn);
                return;
            }
            NetworkServer.localClientActive = true;
            NetworkServer.localConnection = conn;
            NetworkServer.connections.Add(conn);
            OnServerConnect(conn);
            if (conn.isConnected) OnClientConnect(conn);   // OnServerConnect may have refused it
        }

        // Driver API (stand-in's own, for tests): a client on another machine joins the running server and asks for its
        // player; Disconnect() on the connection it returns is that client leaving.
        public NetworkConnection ConnectRemoteClient()
        {
            if (!NetworkServer.active) return null;
            var conn = new NetworkConnection(NetworkServer.connections.Select(c => c.connectionId).DefaultIfEmpty(0).Max() + 1, isLocal: false);
            NetworkServer.connections.Add(conn);
            OnServerConnect(conn);
            if (conn.isConnected) OnServerAddPlayer(conn);
            return conn;
        }

        public void StopHost()
        {
            StopServer();
            StopClient();
        }

        public void StopServer()
        {
            if (!NetworkServer.active) return;
            OnStopServer();
            foreach (NetworkConnection conn in NetworkServer.connections.ToArray()) conn.Disconnect();
            NetworkServer.Shutdown();
            LoadOfflineScene();
        }

        public void StopClient()
        {
            if (!NetworkServer.localClientActive) return;
            NetworkServer.localConnection.Disconnect();
            LoadOfflineScene();
        }

        void LoadOfflineScene()
        {
            Scene active = SceneManager.GetActiveScene();
            if (!string.IsNullOrEmpty(offlineScene) && active.path != offlineScene && active.name != offlineScene)
                SceneManager.LoadScene(offlineScene);
        }

        // Tells the (local) client, then loads the scene. Whether objects survive is up to DontDestroyOnLoad.
        public virtual void ServerChangeScene(string newSceneName)
        {
            if (string.IsNullOrEmpty(newSceneName)) return;
            if (NetworkServer.localClientActive) OnClientChangeScene(newSceneName, SceneOperation.Normal, false);
            // In this stub the scene loads synchronously and no server scene callback is called.
            // Mirror loads asynchronously and calls OnServerSceneChanged when done.
            SceneManager.LoadScene(newSceneName);
        }

        // ---- callbacks ----

        public virtual void OnServerConnect(NetworkConnection conn) { }

        // The client asks for its player once connected.
        public virtual void OnClientConnect(NetworkConnection conn)
        {
            OnServerAddPlayer(conn);
        }

        public virtual void OnServerAddPlayer(NetworkConnection conn) { }

        public virtual void OnServerDisconnect(NetworkConnection conn)
        {
            NetworkServer.DestroyPlayerForConnection(conn);
        }

        public virtual void OnClientDisconnect(NetworkConnection conn)
        {
            StopClient();
        }

        public virtual void OnStopServer() { }

        public virtual void OnClientChangeScene(string newSceneName, SceneOperation sceneOperation, bool customHandling) { }
    }
}
