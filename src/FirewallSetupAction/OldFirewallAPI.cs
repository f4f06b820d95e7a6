/*
 * Opens and closes firewall access through the older INetFwMgr COM model, working on the current
 * profile. Each public method first calls setProfile to fill the shared fwProfile field.
 * openFirewall registers the executable as an authorized application and opens every listed port
 * globally. closeFirewall removes both again. COM objects come from getInstance by key string, and
 * all exceptions are swallowed.
 */
using System;
using System.Collections.Generic;
using NetFwTypeLib;  // Add reference to FirewallAPI.dll

namespace FirewallSetupAction
{
    // Firewall rule API on XP
    class OldFirewallAPI
    {
        /// <summary>
        /// Shared between calls and filled by setProfile. Both public methods call setProfile
        /// before reading it.
        /// </summary>
        protected INetFwProfile fwProfile;

        public void openFirewall(string strApplicationPathAndFileName, string strAppName, List<FirewallPortInfo> portInfoList)
        {
            // Any failure, including a null from getInstance, is caught and ignored. The caller
            // gets no signal, and steps done before the failure stay applied.
            try
            {
                setProfile();

                // for Add Application
                INetFwAuthorizedApplications fwApps = fwProfile.AuthorizedApplications;
                // The application entry is named strAppName, while closeFirewall later finds it
                // only by its executable path.
                INetFwAuthorizedApplication fwApp = (INetFwAuthorizedApplication)getInstance("INetAuthApp");
                fwApp.Name = strAppName;
                fwApp.ProcessImageFileName = strApplicationPathAndFileName;
                fwApps.Add(fwApp);
                fwApps = null;

                // for Add Port
                INetFwOpenPorts fwPorts = fwProfile.GloballyOpenPorts;
                INetFwOpenPort fwPort = null;
                // Each port gets its own new COM object with Port, Protocol and Name set before it
                // is added.
                foreach (FirewallPortInfo portinfo in portInfoList)
                {
                    // Open a port in the local firewall. Every property but Port and Protocol is optional.
                    fwPort = (INetFwOpenPort)getInstance("INetOpenPort");
                    fwPort.Port = portinfo.Port;
                    fwPort.Protocol = portinfo.Protocol;
                    fwPort.Name = portinfo.Name;

                    fwPorts.Add(fwPort);
                }
                fwPorts = null;

            }
            catch (Exception)
            {
            }

        }

        public void closeFirewall(string strApplicationPathAndFileName, List<FirewallPortInfo> portInfoList)
        {
            try
            {
                setProfile();

                // for Removing Application                
                INetFwAuthorizedApplications fwApps = fwProfile.AuthorizedApplications;
                // The application is removed by the executable path given as ProcessImageFileName
                // in openFirewall.
                fwApps.Remove(strApplicationPathAndFileName);
                fwApps = null;

                // for Removing Ports
                INetFwOpenPorts fwPorts = fwProfile.GloballyOpenPorts;
                foreach (FirewallPortInfo portinfo in portInfoList)
                {
                    // Ports are removed by number and protocol; the Name set when opening plays no
                    // part.
                    fwPorts.Remove(portinfo.Port, portinfo.Protocol);
                }
                fwPorts = null;

            }
            catch (Exception)
            {
            }
        }

        protected void setProfile()
        {
            INetFwMgr fwMgr = (INetFwMgr)getInstance("INetFwMgr");
            INetFwPolicy fwPolicy = fwMgr.LocalPolicy;
            // The policy's current profile is the only profile these methods change.
            fwProfile = fwPolicy.CurrentProfile;

            fwMgr = null;
            fwPolicy = null;
        }

        /// <summary>
        /// Maps the three key strings to COM class IDs and returns a new instance. Any other string
        /// returns null.
        /// </summary>
        protected object getInstance(string typeName)
        {
            if (typeName == "INetFwMgr")
            {
                Type objectType = Type.GetTypeFromCLSID(new Guid("{304CE942-6E39-40D8-943A-B913C40C9CD4}"));
                return Activator.CreateInstance(objectType);
            }

            if (typeName == "INetAuthApp")
            {
                Type objectType = Type.GetTypeFromCLSID(new Guid("{EC9846B3-2762-4A6B-A214-6ACB603462D2}"));
                return Activator.CreateInstance(objectType);
            }

            if (typeName == "INetOpenPort")
            {
                Type objectType = Type.GetTypeFromCLSID(new Guid("{0CA545C6-37AD-4A6C-BF92-9F7610067EF5}"));
                return Activator.CreateInstance(objectType);
            }

            return null;
        }
    }
}
