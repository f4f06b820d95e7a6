/*
 * Holds one port entry for the setup action: a rule name, description, protocol and port number.
 */
using NetFwTypeLib;

namespace FirewallSetupAction
{
    // One port to open or close in the firewall
    class FirewallPortInfo
    {
        public string Name { get; }
        public string Description { get; }
        public NET_FW_IP_PROTOCOL_ Protocol { get; }
        public int Port { get; }

        /// <summary>
        /// The constructor checks nothing, so any port number or protocol value is stored exactly
        /// as given.
        /// </summary>
        public FirewallPortInfo(string name, string description, NET_FW_IP_PROTOCOL_ protocol, int port)
        {
            Name = name;
            Description = description;
            Protocol = protocol;
            Port = port;
        }
    }
}
