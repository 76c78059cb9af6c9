/*
 * Turns search text into a prefix-range query on a satellites search URL and passes it to
 * SendRequest, with ParseRequest as the step that turns the reply into a dictionary for the
 * caller's callback.
 */
using System.Collections.Generic;
using Evrerel.Network;

namespace Evrerel.Sky.Network
{
    public class SatellitesLoader : Evrerel.Network.BaseConnectionPool
    {
        private static string serverURL = "sky-data.example";

        public static System.Collections.IEnumerator FindSatellites(string findText, int limit, int skip
            , CompleteDelegate complete)
        {
            // Uppercases the text and escapes backslashes and quotes so it fits inside the quoted
            // key, e.g. ab"c becomes AB\"C.
            var beginKey = findText.ToUpper().Replace("\\", "\\\\").Replace("\"", "\\\"");
            // The appended high code point makes the end key sort after keys that start with the
            // prefix.
            var endKey = beginKey+"\\uefff";

            string request = string.Format
                ("http://satellites.couchdb.{0}/-/search?start_key=\"{1}\"&end_key=\"{2}\"&include_docs=true&limit={3}&skip={4}",
                serverURL, System.Uri.EscapeDataString(beginKey), System.Uri.EscapeDataString(endKey), limit , skip);

            return SendRequest
                (request, null, complete, ParseRequest);
        }

        protected static void ParseRequest(string message, CompleteDelegate complete)
        {
            var dictionary = MiniJSON.Json.Deserialize(message) as Dictionary<string, object>;
            // A reply that is not a JSON object gives null here, yet complete still gets Received.
            complete(RequestStatus.Received, dictionary);
        }
    }
}
