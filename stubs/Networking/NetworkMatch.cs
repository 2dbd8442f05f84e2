// Stand-in for the engine's networking (UNET): the internet matchmaker, kept in this process.
// Callbacks answer at once. Not the engine's code.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Networking.Match
{
    public class MatchInfo
    {
        public ulong networkId;
    }

    public class MatchInfoSnapshot
    {
        public string name;
        public ulong networkId;
        public int currentSize;
        public int maxSize;

        public override string ToString()
        {
            return name;
        }
    }

    public class NetworkMatch
    {
        public delegate void DataResponseDelegate<T>(bool success, string extendedInfo, T responseData);

        private static List<MatchInfoSnapshot> _matches = new List<MatchInfoSnapshot>();
        private static ulong _lastNetworkId;

        /// <summary>
        /// Always succeeds at once and ignores every argument but the name and the size.
        /// </summary>
        public void CreateMatch(string matchName, uint matchSize, bool matchPublic, string publicClientAddress, string privateClientAddress,
            string eloScoreForMatch, int advantage, int domain, DataResponseDelegate<MatchInfo> callback)
        {
            callback(true, string.Empty, new MatchInfo { networkId = Record(matchName, matchSize).networkId });
        }

        /// <summary>
        /// The recorded matches whose name holds the filter.
        /// </summary>
        public void ListMatches(int startPageNumber, int resultPageSize, string matchNameFilter, bool filterOutPrivateMatchesFromResults,
            int eloScoreTarget, int requestDomain, DataResponseDelegate<List<MatchInfoSnapshot>> callback)
        {
            callback(true, string.Empty, _matches.Where(m => m.name.Contains(matchNameFilter)).Take(resultPageSize).ToList());
        }

        public void JoinMatch(ulong netId, string matchPassword, string publicClientAddress, string privateClientAddress,
            int eloScoreForClient, int requestDomain, DataResponseDelegate<MatchInfo> callback)
        {
            var match = _matches.Find(m => m.networkId == netId);
            if (match == null || match.currentSize >= match.maxSize)
            {
                callback(false, match == null ? "Match not found." : "Match is full.", null);
                return;
            }
            match.currentSize++;
            callback(true, string.Empty, new MatchInfo { networkId = netId });
        }

        internal static MatchInfoSnapshot Record(string matchName, uint matchSize)
        {
            var match = new MatchInfoSnapshot { name = matchName, networkId = ++_lastNetworkId, currentSize = 1, maxSize = (int)matchSize };
            _matches.Add(match);
            return match;
        }

        internal static void Remove(ulong networkId)
        {
            _matches.RemoveAll(m => m.networkId == networkId);
        }
    }
}
