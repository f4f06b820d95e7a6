/*
 * Holds the service name, the registry value names and the listen-port settings, and stores the
 * instance settings under a caller-supplied subkey of HKEY_LOCAL_MACHINE. SaveSettings writes the
 * defaults flag and both ports as DWORDs and turns any registry failure into an exception tagged
 * R1, R2 or R3. LoadSettings first resets both ports to their defaults, then overlays whatever
 * values the key holds, and swallows every error. The static members can only be read, through
 * properties, so all instances share the same names and defaults. Save and load only agree when
 * both are given the same subkey path.
 */
using System;
using Microsoft.Win32;

namespace ObdeVex
{
	public class ServiceSettings
	{
		#region Private variables
		private static string m_strServiceName							= "VALTENO Network Licence Service";
		private static string m_strUseDefaultsRegistryValueName			= "UseDefaultPorts";
		private static string m_strPortRegistryValueName				= "ListenPort";
		private static string m_strDiscovererPortRegistryValueName		= "DiscovererListenPort";

		/// <summary>
		/// Fallback ports that LoadSettings applies when the key, a value or the read itself is
		/// missing or fails.
		/// </summary>
		private static int m_DefaultPort								= 56445;
		private static int m_DefaultDiscovererPort						= 56444;

		/// <summary>
		/// LoadSettings does not reset this field, so it keeps its previous value (false on a new
		/// instance) when the key is absent.
		/// </summary>
		private bool m_bUseDefaults;

		private int m_ListenPort;
		private int m_DiscovererListenPort;
		#endregion
		#region Public properties
		public bool UseDefaults
		{
			get
			{
				return m_bUseDefaults;
			}
			set
			{
				m_bUseDefaults = value;
			}
		}

		public int ListenPort
		{
			get
			{
				return m_ListenPort;
			}
			set
			{
				m_ListenPort = value;
			}
		}

		public int DiscovererListenPort
		{
			get
			{
				return m_DiscovererListenPort;
			}
			set
			{
				m_DiscovererListenPort = value;
			}
		}

		public static string ServiceName
		{
			get
			{
				return m_strServiceName;
			}
		}

		public static string UseDefaultsRegistryValueName
		{
			get
			{
				return m_strUseDefaultsRegistryValueName;
			}
		}

		public static string PortRegistryValueName
		{
			get
			{
				return m_strPortRegistryValueName;
			}
		}

		public static string DiscovererPortRegistryValueName
		{
			get
			{
				return m_strDiscovererPortRegistryValueName;
			}
		}
		#endregion
		#region Public static properties
		public static int DefaultPort
		{
			get
			{
				return (m_DefaultPort);
			}
		}

		public static int DefaultDiscoverPort
		{
			get
			{
				return (m_DefaultDiscovererPort);
			}
		}
		#endregion
		#region Methods
		#region Save Settings
		public void SaveSettings(string strAppRegistryRoot)
		{
			try
			{
				// CreateSubKey opens the key if it exists and creates it otherwise; writing under
				// HKEY_LOCAL_MACHINE usually needs administrative rights, which is what the R1 and
				// R2 branches report.
				using (RegistryKey key = Registry.LocalMachine.CreateSubKey(strAppRegistryRoot))
				{
					// A bool stored as a DWORD is written as 1 or 0, which Convert.ToBoolean in
					// LoadSettings reads back as true or false.
					key.SetValue(UseDefaultsRegistryValueName, m_bUseDefaults, RegistryValueKind.DWord);
					key.SetValue(PortRegistryValueName, m_ListenPort, RegistryValueKind.DWord);
					key.SetValue(DiscovererPortRegistryValueName, m_DiscovererListenPort, RegistryValueKind.DWord);
				}
			}
			catch (System.Security.SecurityException)
			{
				throw new Exception("Failed to save settings - insufficient permissions (Code R1) :" + strAppRegistryRoot);
			}
			catch (UnauthorizedAccessException)
			{
				throw new Exception("Failed to save settings - insufficient permissions (Code R2) :" + strAppRegistryRoot);
			}
			catch (Exception)
			{
				// Every other failure, for example a null or invalid path, is reported as R3.
				throw new Exception("Failed to save settings (Code R3) :" + strAppRegistryRoot);
			}
		}
		#endregion
		#region Load Settings
		public void LoadSettings(string strAppRegistryRoot)
		{
			try
			{
				// Reset before reading so a missing key or failed read still leaves the listen
				// and discoverer ports at their defaults.
				m_ListenPort = DefaultPort;
				m_DiscovererListenPort = DefaultDiscoverPort;
				using (RegistryKey key = Registry.LocalMachine.OpenSubKey(strAppRegistryRoot))
				{
					if (key != null)
					{
						object ob;

						// The fallback here is true, so a key that exists but lacks this value
						// turns the defaults flag on.
						ob = key.GetValue(UseDefaultsRegistryValueName, true);
						if (ob != null)
						{
							m_bUseDefaults = Convert.ToBoolean(ob);
						}
						// A value that cannot convert to an integer, for example the string "abc",
						// throws. The catch below then swallows it, so the discoverer port stays
						// at 56444 even if a different one is stored.
						ob = key.GetValue(PortRegistryValueName, DefaultPort);
						if (ob != null)
						{
							m_ListenPort = Convert.ToInt32(ob);
						}
						// When the value is absent this yields the default discoverer port.
						ob = key.GetValue(DiscovererPortRegistryValueName, DefaultDiscoverPort);
						if (ob != null)
						{
							m_DiscovererListenPort = Convert.ToInt32(ob);
						}
					}
				}
			}
			catch (Exception)
			{
				// Ignore - just use the defaults
			}
		}
		#endregion
		#endregion
	}
}
