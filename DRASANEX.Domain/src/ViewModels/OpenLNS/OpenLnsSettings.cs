namespace DRASANEX.Domain.ViewModels.OpenLNS
{
	using System;
	using System.IO;

	using Domain.Events;
	using Domain.Message;
	using Domain.Properties;
	using Domain.ViewModels.Enums;
	using Domain.ViewModels.Response;

	using DRASANEX.CrossCutter;

	/// <summary>
	/// Class OpenLnsSettings.
	/// </summary>
	public class OpenLnsSettings
	{
		/// <summary>
		/// helper event to run command from.
		/// </summary>
		public event EventHandler<MessageResponseArgs> OpenLnsEvent;

		/// <summary>
		/// Resets the factory defaults.
		/// </summary>
		public void ResetFactoryDefaults()
		{
			this.ChangeLonWorksTemplateLocation(Settings.Default.Template_Location);
			this.ChangeFileNameAPB(Settings.Default.FileName_APB);
			this.ChangeFileNameXif(Settings.Default.FileName_XIF);
			this.ChangeNetworkName(Settings.Default.Network_Name);
			this.ChangeNetworksRootPath(Settings.Default.Networks_Location);
			this.ChangeNetworkInterfaceChannel(EAAppSettings.LonInterface);

			this.ForceNetworkRemoval = false;
			this.MethodToCall = HubMethodType.NotSet;
			this.ReloadFirmware = true;
		}

		/// <summary>
		/// Resets the switch testing defaults.
		/// </summary>
		public void ResetSwitchTestingDefaults()
		{
			this.ResetFactoryDefaults();
			this.ChangeNetworkName(Settings.Default.Network_Name_SwitchTest);
		}

		/// <summary>
		/// Resets the unit test defaults.
		/// </summary>
		public void ResetUnitTestDefaults()
		{
			this.ResetFactoryDefaults();
			this.ChangeNetworkName("UnitTestNetwork");
		}

		/// <summary>
		/// Resets the unit test defaults sensor.
		/// </summary>
		public void ResetUnitTestDefaultsSensor()
		{
			this.ResetFactoryDefaults();
			this.ChangeFileNameAPB(Settings.Default.SensorName_APB);
			this.ChangeFileNameXif(Settings.Default.SensorName_XIF);
			this.ChangeNetworkName("UnitTestNetwork");
		}

		/// <summary>
		/// Gets a value indicating whether this instance is network default.
		/// </summary>
		/// <value><c>true</c> if this instance is network default; otherwise, <c>false</c>.</value>
		public bool IsNetworkDefault
		{
			get
			{
				return this.NetworkName.Equals(Settings.Default.Network_Name,StringComparison.OrdinalIgnoreCase);
			}
		}

		/// <summary>
		/// Gets the LonWorks template location.
		/// </summary>
		/// <value>The LonWorks template location.</value>
		public string LonWorksTemplateLocation { get; private set; }

		/// <summary>
		/// Gets the name of the APB file.
		/// </summary>
		/// <value>The name of the APB file.</value>
		public string FileNameAPB { get; private set; }

		/// <summary>
		/// Gets the name of the APB file without extension.
		/// </summary>
		/// <value>The name of the APB file without extension.</value>
		public string FileNameAPBWithoutExtension { get; private set; }

		/// <summary>
		/// Gets the name of the XIF file.
		/// </summary>
		/// <value>The name of the XIF file.</value>
		public string FileNameXif { get; private set; }

		/// <summary>
		/// Gets the name of the XIF file without extension.
		/// </summary>
		/// <value>The name of the XIF file without extension.</value>
		public string FileNameXifWithoutExtension { get; private set; }

		/// <summary>
		/// Gets the name of the network.
		/// </summary>
		/// <value>The name of the network.</value>
		public string NetworkName { get; private set; }

		/// <summary>
		/// Gets the networks root path.
		/// </summary>
		/// <value>The networks root path.</value>
		public string NetworksRootPath { get; private set; }

		/// <summary>
		/// Gets the network interface channel.
		/// </summary>
		/// <value>The network interface channel.</value>
		public string NetworkInterfaceChannel { get; private set; }

		/// <summary>
		/// Gets a value indicating whether [force network removal].
		/// </summary>
		/// <value><c>true</c> if [force network removal]; otherwise, <c>false</c>.</value>
		public bool ForceNetworkRemoval { get; private set; }

		/// <summary>
		/// Gets a value indicating whether [reload firmware].
		/// </summary>
		/// <value><c>true</c> if [reload firmware]; otherwise, <c>false</c>.</value>
		public bool ReloadFirmware { get; private set; }

		#region ChangeSettings

		/// <summary>
		/// Changes the force network removal.
		/// </summary>
		/// <param name="value">if set to <c>true</c> [value].</param>
		public void ChangeForceNetworkRemoval(bool value)
		{
			this.ForceNetworkRemoval = value;
		}

		/// <summary>
		/// Changes the name of the file name APB.
		/// </summary>
		/// <param name="value">The value.</param>
		public void ChangeFileNameAPB(string value)
		{
			this.FileNameAPB = value;
			this.FileNameAPBWithoutExtension = Path.GetFileNameWithoutExtension(value);
		}

		/// <summary>
		/// Changes the name of the file name XIF.
		/// </summary>
		/// <param name="value">The value.</param>
		public void ChangeFileNameXif(string value)
		{
			this.FileNameXif = value;
			this.FileNameXifWithoutExtension = Path.GetFileNameWithoutExtension(value);
		}

		/// <summary>
		/// Changes the LonWorks template location.
		/// </summary>
		/// <param name="value">The value.</param>
		public void ChangeLonWorksTemplateLocation(string value)
		{
			this.LonWorksTemplateLocation = value;
		}

		/// <summary>
		/// Changes the name of the network.
		/// </summary>
		/// <param name="value">The value.</param>
		public void ChangeNetworkName(string value)
		{
			this.NetworkName = value;
		}

		/// <summary>
		/// Changes the networks root path.
		/// </summary>
		/// <param name="value">The value.</param>
		public void ChangeNetworksRootPath(string value)
		{
			this.NetworksRootPath = value;
		}

		/// <summary>
		/// Changes the network interface channel.
		/// </summary>
		/// <param name="value">The value.</param>
		public void ChangeNetworkInterfaceChannel(string value)
		{
			this.NetworkInterfaceChannel = value;
		}

		/// <summary>
		/// Changes the reload firmware.
		/// </summary>
		/// <param name="value">if set to <c>true</c> [value].</param>
		public void ChangeReloadFirmware(bool value)
		{
			this.ReloadFirmware = value;
		}

		#endregion // ChangeSettings

		#region FileHelpers

		/// <summary>
		/// Gets the full path to apb.
		/// </summary>
		/// <value>The full path to apb.</value>
		public string FullPathToAPB
		{
			get
			{
				return Path.Combine(this.LonWorksTemplateLocation, this.FileNameAPB);
			}
		}

		/// <summary>
		/// Gets the full path to XIF.
		/// </summary>
		/// <value>The full path to XIF.</value>
		public string FullPathToXif
		{
			get
			{
				return Path.Combine(this.LonWorksTemplateLocation, this.FileNameXif);
			}
		}

		/// <summary>
		/// Gets the full path to network.
		/// </summary>
		/// <value>The full path to network.</value>
		public string FullPathToNetwork
		{
			get
			{
				return Path.Combine(this.NetworksRootPath, this.NetworkName);
			}
		}

		/// <summary>
		/// Paths the exits.
		/// </summary>
		/// <param name="path">The path.</param>
		/// <returns><c>true</c> exits, <c>false</c> No Directory, don't exist.</returns>
		public bool PathExits(string path)
		{
			return Directory.Exists(path);
		}

		/// <summary>
		/// Files the exists.
		/// </summary>
		/// <param name="path">The path.</param>
		/// <returns><c>true</c> exits, <c>false</c> No File, don't exist.</returns>
		public bool FileExists(string path)
		{
			return File.Exists(path);
		}

		/// <summary>
		/// Files the exists.
		/// </summary>
		/// <param name="path">The path.</param>
		/// <returns><c>true</c> exits, <c>false</c> No File, don't exist.</returns>
		public bool FilesExist(string path)
		{
			if (!this.PathExits(path))
			{
				return false;
			}

			var theFiles = Directory.GetFiles(path,"*.*");

			if (theFiles == null)
			{
				return false;
			}

			return theFiles.Length > 0;
		}

		#endregion // FileHelpers

		/// <summary>
		/// Shallows the copy.
		/// </summary>
		/// <returns>OpenLnsSettings.</returns>
		public OpenLnsSettings ShallowCopy()
		{
			return (OpenLnsSettings)this.MemberwiseClone();
		}

		/// <summary>
		/// Gets or sets the method to call.
		/// </summary>
		/// <value>The method to call.</value>
		public HubMethodType MethodToCall { get; set; }

		/// <summary>
		/// Raises the event.
		/// </summary>
		/// <param name="messageResponse">The message response.</param>
		public void RaiseEvent(MessageResponse messageResponse)
		{
			this.OpenLnsEvent?.Invoke(this, new MessageResponseArgs(messageResponse));
		}

		/// <summary>
		/// Raises an event.
		/// </summary>
		/// <param name="theMessage">The message.</param>
		public void RaiseAnEvent(DeviceResponse theMessage)
		{
			var aMessage = new MessageResponse();
			aMessage.ClassToCall = HubClassType.EasySwitchHub;
			aMessage.MethodToCall = this.MethodToCall;
			aMessage.Response = theMessage;
			this.RaiseEvent(aMessage);
		}

		/// <summary>
		/// Creates the message.
		/// </summary>
		/// <param name="message">The message.</param>
		/// <returns>DeviceResponse.</returns>
		public static DeviceResponse CreateResponse(string message)
		{
			return new DeviceResponse
			{
				Message = message
			};
		}

	}
}
