// Stand-in for the engine's networking (UNET): Wi-Fi discovery, in one process. The broadcasts are
// those of the discovery objects started as servers in this run and those that OtherPhones sends.
// Not the engine's code.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Networking
{
    public class NetworkDiscovery : MonoBehaviour
    {
        private static List<NetworkDiscovery> _servers = new List<NetworkDiscovery>();
        internal static List<string> otherPhonesBroadcasts = new List<string>();

        public string broadcastData = "HELLO";
        private float _sinceLastReceive;

        public bool isServer { get; private set; }

        public bool isClient { get; private set; }

        public bool Initialize()
        {
            return true;
        }

        public bool StartAsServer()
        {
            isServer = true;
            _servers.Add(this);
            return true;
        }

        public bool StartAsClient()
        {
            isClient = true;
            _sinceLastReceive = 0f;
            return true;
        }

        public void StopBroadcast()
        {
            isServer = false;
            isClient = false;
            _servers.Remove(this);
        }

        public virtual void OnReceivedBroadcast(string fromAddress, string data)
        {
        }

        /// <summary>
        /// While listening, each running broadcast arrives once a second.
        /// </summary>
        private void Update()
        {
            if (!isClient || (_sinceLastReceive += Time.deltaTime) < 1f)
            {
                return;
            }
            _sinceLastReceive -= 1f;
            foreach (var data in _servers.Select(s => s.broadcastData).Concat(otherPhonesBroadcasts).ToList())
            {
                OnReceivedBroadcast("localhost", data);
            }
        }

        private void OnDestroy()
        {
            StopBroadcast();
        }
    }
}
