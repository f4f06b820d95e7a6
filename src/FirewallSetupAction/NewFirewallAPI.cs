/*
 * Adds and removes inbound firewall rules through the COM policy object created from the
 * "HNetCfg.FwPolicy2" ProgID. openFirewall turns each FirewallPortInfo into three rules, one per
 * network profile, by calling AddFirewallRule. closeFirewall removes rules by name through
 * RemoveFirewallRule. Each public method makes its own policy object, catches any exception,
 * writes it to the console and reports success as a bool.
 */
using System;
using System.Collections.Generic;
using NetFwTypeLib;  // Add reference to FirewallAPI.dll

namespace FirewallSetupAction
{
    // Firewall rule API on Vista or higher
    class NewFirewallAPI
    {
        public bool openFirewall(string strApplicationPathAndFileName, List<FirewallPortInfo> portInfoList)
        {
            bool bRet = false;
            try
            {
                // If the ProgID is not registered, policyType is null, no rule is touched and the
                // method returns false.
                Type policyType = Type.GetTypeFromProgID("HNetCfg.FwPolicy2");
                if (policyType != null)
                {
                    INetFwPolicy2 fwPolicy2 = (INetFwPolicy2)Activator.CreateInstance(policyType);

                    // Each port yields three inbound rules that all carry portInfo.Name: domain
                    // and private allow traffic, public blocks it. An empty list adds nothing and
                    // still returns true.
                    foreach (FirewallPortInfo portinfo in portInfoList)
                    {
                        // for Domain
                        AddFirewallRule(fwPolicy2, strApplicationPathAndFileName, portinfo, NET_FW_PROFILE_TYPE2_.NET_FW_PROFILE2_DOMAIN, true);

                        // for Private
                        AddFirewallRule(fwPolicy2, strApplicationPathAndFileName, portinfo, NET_FW_PROFILE_TYPE2_.NET_FW_PROFILE2_PRIVATE, true);

                        // for Public
                        AddFirewallRule(fwPolicy2, strApplicationPathAndFileName, portinfo, NET_FW_PROFILE_TYPE2_.NET_FW_PROFILE2_PUBLIC, false);
                    }

                    // Reached only when every rule was added. An exception partway leaves the
                    // rules already added in place and returns false.
                    bRet = true;
                }
            }
            catch (Exception error)
            {
                Console.Out.WriteLine(error.ToString());
            }

            return bRet;
        }
        public bool closeFirewall(List<FirewallPortInfo> portInfoList)
        {
            bool bRet = false;
            try
            {
                Type policyType = Type.GetTypeFromProgID("HNetCfg.FwPolicy2");
                if (policyType != null)
                {
                    INetFwPolicy2 fwPolicy2 = (INetFwPolicy2)Activator.CreateInstance(policyType);

                    // Removal goes by portInfo.Name, the name AddFirewallRule gave to all three
                    // profile rules of the port.
                    foreach (FirewallPortInfo portinfo in portInfoList)
                    {
                        // for Domain
                        RemoveFirewallRule(fwPolicy2, portinfo);

                        // for Private
                        RemoveFirewallRule(fwPolicy2, portinfo);

                        // for Public
                        RemoveFirewallRule(fwPolicy2, portinfo);
                    }


                    bRet = true;
                }
            }
            catch (Exception error)
            {
                Console.Out.WriteLine(error.ToString());
            }

            return bRet;
        }

        /// <summary>
        /// Builds one inbound rule bound to the given executable and port and adds it to the
        /// policy. The COM rule object is created fresh for each call.
        /// </summary>
        private void AddFirewallRule(INetFwPolicy2 fwPolicy2, string strApplicationPathAndFileName, FirewallPortInfo portInfo, NET_FW_PROFILE_TYPE2_ profile, bool bAllow)
        {
            // Create a firewall rule. 
            // More information can be found on http://msdn.microsoft.com/en-us/library/ee764313(v=vs.85).aspx 
            INetFwRule2 inboundRule;
            inboundRule = (INetFwRule2)Activator.CreateInstance(Type.GetTypeFromProgID("HNetCfg.FWRule"));

            inboundRule.Name = portInfo.Name;
            inboundRule.ApplicationName = strApplicationPathAndFileName;
            inboundRule.Description = portInfo.Description;
            inboundRule.Protocol = (int)portInfo.Protocol;
            // The port number becomes its decimal string, so a Port of 8080 gives "8080".
            inboundRule.LocalPorts = portInfo.Port.ToString();
            inboundRule.Profiles = (int)profile; // profile for more information.
            inboundRule.Direction = NET_FW_RULE_DIRECTION_.NET_FW_RULE_DIR_IN;
            // openFirewall passes false only for the public profile, so that profile gets a block
            // rule.
            inboundRule.Action = bAllow ? NET_FW_ACTION_.NET_FW_ACTION_ALLOW : NET_FW_ACTION_.NET_FW_ACTION_BLOCK;
            inboundRule.Enabled = true;

            // The rule affects the firewall only once it is added to the policy's collection, so
            // every property above is set first.
            fwPolicy2.Rules.Add(inboundRule);
        }

        private void RemoveFirewallRule(INetFwPolicy2 fwPolicy2, FirewallPortInfo portInfo)
        {
            fwPolicy2.Rules.Remove(portInfo.Name);
        }
    }
}
