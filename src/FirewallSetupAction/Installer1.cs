using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration.Install;
using NetFwTypeLib;
using ObdeVex;

namespace FirewallSetupAction
{
    // The setup action: opens the service's ports on install and closes them on uninstall
    [RunInstaller(true)]
    public class Installer1 : Installer
    {
        public override void Install(IDictionary stateSaver)
        {
            base.Install(stateSaver);

            // Vista or later has the rule API; XP has only authorized applications and open ports.
            if (Environment.OSVersion.Version.Major >= 6)
            {
                new NewFirewallAPI().openFirewall(ServicePath(), PortList());
            }
            else
            {
                new OldFirewallAPI().openFirewall(ServicePath(), ServiceSettings.ServiceName, PortList());
            }
        }

        public override void Uninstall(IDictionary savedState)
        {
            base.Uninstall(savedState);

            if (Environment.OSVersion.Version.Major >= 6)
            {
                new NewFirewallAPI().closeFirewall(PortList());
            }
            else
            {
                new OldFirewallAPI().closeFirewall(ServicePath(), PortList());
            }
        }

        // The service executable, in the folder that the installer context gives as "targetdir"
        private string ServicePath()
        {
            return Context.Parameters["targetdir"] + @"\JCTNetworkLicenceValidator.exe";
        }

        private List<FirewallPortInfo> PortList()
        {
            return new List<FirewallPortInfo>
            {
                new FirewallPortInfo(ServiceSettings.ServiceName, "Listen port", NET_FW_IP_PROTOCOL_.NET_FW_IP_PROTOCOL_TCP, ServiceSettings.DefaultPort),
                new FirewallPortInfo(ServiceSettings.ServiceName, "Discoverer listen port", NET_FW_IP_PROTOCOL_.NET_FW_IP_PROTOCOL_UDP, ServiceSettings.DefaultDiscoverPort)
            };
        }
    }
}
