/*
 * Serializable ip and port pair; ToString joins them with a colon, and a null ip yields text
 * starting with the colon.
 */
using System;

namespace TabTale {
    [Serializable]
    public class ServerAddress {
        public string ip;
        public int port;

        public ServerAddress() { }

        public override string ToString () {
            return String.Format ("{0}:{1}", this.ip, this.port);
        }
    }
}
