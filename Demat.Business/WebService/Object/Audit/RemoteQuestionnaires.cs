/*
 * Turns a response stream into objects: Deserialize unwraps the questionnaires list from a
 * RemoteDroits wrapper, and DeserializeAudit parses the body straight into one RemoteAudit.
 */
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace Demat.Business.WebService.Object.Audit
{
    class RemoteQuestionnaires : List<RemoteQuestionnaire>
    {

        public static IList<RemoteQuestionnaire> Deserialize(Stream stream)
        {
            // Disposing the reader also closes the caller's stream, so it cannot be read again
            // afterwards.
            using(StreamReader reader = new StreamReader(stream))
            {
                string json = reader.ReadToEnd();
                RemoteDroits remote = JsonConvert.DeserializeObject<RemoteDroits>(json);
                // Null when the body has no "questionnaires" key.
                return remote.Questionnaires;
            }
        }

        public static RemoteAudit DeserializeAudit(Stream stream)
        {
            using(StreamReader reader = new StreamReader(stream))
            {
                string json = reader.ReadToEnd();
                return JsonConvert.DeserializeObject<RemoteAudit>(json);
            }
        }
    }
}
