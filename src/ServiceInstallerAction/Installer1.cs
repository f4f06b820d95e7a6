/*
 * Runs as an installer custom action that registers the validator executable as a Windows service
 * under LocalSystem, with automatic, delayed start, and removes it on uninstall. Install first
 * tries to remove any service already registered under the same name and ignores failure. It then
 * registers the executable found in the "targetdir" parameter and tries to start it, showing a
 * message box if the start fails. Commit and Rollback only defer to the base class. Every step
 * takes the service name from ServiceSettings, so the installer, the registry path and the
 * controller all address the same service.
 */
using System;
using System.Collections;
using System.Configuration.Install;
using System.ComponentModel;
using System.ServiceProcess;
using System.Windows.Forms;
using ObdeVex;

namespace ServiceInstallerAction
{
    [RunInstaller(true)]
    public partial class Installer1 : Installer
    {
        public Installer1()
        {
            InitializeComponent();
        }

		[System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.Demand)]
		public override void Install(IDictionary stateSaver)
		{
			base.Install(stateSaver);
			try
			{
				// Clearing any earlier registration lets a reinstall go over an existing service;
				// any failure here is ignored so a first install proceeds.
				UninstallService();
			}
			catch (Exception)
			{
			}

			// If the parameter is missing, the value is null and the path below becomes just
			// "\JCTNetworkLicenceValidator.exe".
			string path = Context.Parameters["targetdir"];

			InstallService(path + @"\JCTNetworkLicenceValidator.exe");
			// Start the service
			StartService();
		}

		[System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.Demand)]
		public override void Commit(IDictionary savedState)
		{
			base.Commit(savedState);
		}

		[System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.Demand)]
		public override void Rollback(IDictionary savedState)
		{
			base.Rollback(savedState);
		}

		[System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.Demand)]
		public override void Uninstall(IDictionary savedState)
		{
			base.Uninstall(savedState);
			UninstallService();
		}

		private void InstallService(string path)
		{
			ServiceInstaller serviceInstaller = new ServiceInstaller();
			ServiceProcessInstaller processInstaller = new ServiceProcessInstaller();

			processInstaller.Account = ServiceAccount.LocalSystem;
			processInstaller.Password = null;
			processInstaller.Username = null;
			// Linking to the process installer is what applies the LocalSystem account to this
			// service.
			serviceInstaller.Parent = processInstaller;
			serviceInstaller.Description = "The VALTENO Network Licence Validation Service is used to facilitate the licensing of software produced by VALTENO Consultancy Ltd.";
			serviceInstaller.StartType = ServiceStartMode.Automatic;
			serviceInstaller.DisplayName = @"VALTENO Network Licence Validation Service ";
			serviceInstaller.ServiceName = ServiceSettings.ServiceName;
			// A separate context with its own log file is created here; its assemblypath parameter
			// tells ServiceInstaller which executable the service runs.
			serviceInstaller.Context = new System.Configuration.Install.InstallContext("service-install.log", null);
			serviceInstaller.Context.Parameters["assemblypath"] = path;
			IDictionary state = new Hashtable();
			serviceInstaller.Install(state);

			// This must come after Install, because the service's registry key only exists once
			// the service is registered.
			SetDelayedAutoStart();

		}

		private void SetDelayedAutoStart()
		{
			// Getting around a missing element of the installer class....
			try
			{

				// If the key cannot be opened, sysKey is null and the resulting exception is
				// swallowed below; the value is only written on OS major version 6 or later.
				string regpath = @"SYSTEM\CurrentControlSet\services\" + ServiceSettings.ServiceName;
				using (Microsoft.Win32.RegistryKey sysKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(regpath, true))
				{
					if (Environment.OSVersion.Version.Major >= 6)
					{
						sysKey.SetValue("DelayedAutostart", 1, Microsoft.Win32.RegistryValueKind.DWord);
					}
				}
			}
			catch (Exception)
			{
				// Not so bothered if this fails.
			}
		}

		private void StartService()
		{
			try
			{
				// Start only requests the start and returns without waiting for the service to be
				// running.
				ServiceController serviceController = new ServiceController(ServiceSettings.ServiceName);
				serviceController.Start();
			}
			catch (Exception)
			{
				MessageBox.Show("When installation is complete, you will need to start the \"VALTENO Network Licence Validation\" service.\n\nYou can do this either using the standard Windows Services management interface, or you can do it via the VALTENO Network Licence Validator Control Panel application ( via Start -> Programs -> VALTENO Network Licence Validator ).", "Setup is almost complete");
			}
		}

		private void UninstallService()
		{
			ServiceInstaller serviceInstaller = new ServiceInstaller();
			ServiceProcessInstaller processInstaller = new ServiceProcessInstaller();

			serviceInstaller.Parent = processInstaller;
			serviceInstaller.ServiceName = ServiceSettings.ServiceName;
			serviceInstaller.Context = new System.Configuration.Install.InstallContext("service-uninstall.log", null);
			// Removal needs only the service name, so no executable path or saved state is passed.
			serviceInstaller.Uninstall(null);
		}
	}
}
