/*
 * Round-trips ServiceSettings through a registry key under HKLM that is unique to each test. A
 * save followed by a load must give back the same values. A key with no values, or no key at all,
 * must load the default ports. A save with a null key must throw an exception whose message
 * contains "(Code R3)".
 */
using System;
using Microsoft.Win32;
using ObdeVex;
using Xunit;

public class ServiceSettingsTests : IDisposable
{
    /// <summary>
    /// A new GUID for each test instance keeps the tests apart.
    /// </summary>
    private readonly string m_Key = @"SOFTWARE\SetupActionsTests\" + Guid.NewGuid().ToString("N");

    public void Dispose()
    {
        // The false argument lets cleanup pass when a test never created the key.
        Registry.LocalMachine.DeleteSubKeyTree(m_Key, false);
    }

    [Fact]
    public void SaveThenLoadGivesBackWhatWasSaved()
    {
        new ServiceSettings { UseDefaults = false, ListenPort = 1234, DiscovererListenPort = 4321 }.SaveSettings(m_Key);

        var loaded = new ServiceSettings();
        loaded.LoadSettings(m_Key);

        Assert.False(loaded.UseDefaults);
        Assert.Equal(1234, loaded.ListenPort);
        Assert.Equal(4321, loaded.DiscovererListenPort);
    }

    [Fact]
    public void LoadOfAKeyWithNoValuesGivesTheDefaults()
    {
        Registry.LocalMachine.CreateSubKey(m_Key).Close();

        var loaded = new ServiceSettings();
        loaded.LoadSettings(m_Key);

        Assert.True(loaded.UseDefaults);
        Assert.Equal(56445, loaded.ListenPort);
        Assert.Equal(56444, loaded.DiscovererListenPort);
    }

    [Fact]
    public void LoadOfAMissingKeyGivesTheDefaultPorts()
    {
        var loaded = new ServiceSettings();
        loaded.LoadSettings(m_Key);

        Assert.Equal(56445, loaded.ListenPort);
        Assert.Equal(56444, loaded.DiscovererListenPort);
    }

    [Fact]
    public void SaveWithNoKeyThrowsCodeR3()
    {
        var error = Assert.Throws<Exception>(() => new ServiceSettings().SaveSettings(null));
        Assert.Contains("(Code R3)", error.Message);
    }
}
