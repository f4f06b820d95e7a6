/*
 * Checks how the setup actions behave when run here. Opening and closing through the rule API must
 * each return false. The firewall installer's Install and Uninstall must finish without throwing.
 * The service installer's Uninstall must throw.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration.Install;
using FirewallSetupAction;
using NetFwTypeLib;
using Xunit;

public class InstallerTests
{
    private static List<FirewallPortInfo> Ports()
    {
        return new List<FirewallPortInfo> { new FirewallPortInfo("Test", "Test port", NET_FW_IP_PROTOCOL_.NET_FW_IP_PROTOCOL_TCP, 56445) };
    }

    [Fact]
    public void NewFirewallApiReportsFailureWhereThePolicyTypeCannotBeHad()
    {
        Assert.False(new NewFirewallAPI().openFirewall(@"C:\Service\Service.exe", Ports()));
        Assert.False(new NewFirewallAPI().closeFirewall(Ports()));
    }

    [Fact]
    public void FirewallInstallThenUninstallGoesOnWithoutTheFirewall()
    {
        // Install and Uninstall read targetdir to build the service path, so it must be set before
        // they are called.
        var installer = new FirewallSetupAction.Installer1 { Context = new InstallContext() };
        installer.Context.Parameters["targetdir"] = @"C:\Service";
        IDictionary state = new Hashtable();

        // The test passes if neither call throws. Each call chooses its firewall class from the OS
        // major version.
        installer.Install(state);
        installer.Uninstall(state);
    }

    [Fact]
    public void ServiceUninstallLetsAFailedRemovalEscape()
    {
        // No context parameters are set, and ThrowsAny accepts any exception type.
        var installer = new ServiceInstallerAction.Installer1 { Context = new InstallContext() };

        Assert.ThrowsAny<Exception>(() => installer.Uninstall(new Hashtable()));
    }
}
