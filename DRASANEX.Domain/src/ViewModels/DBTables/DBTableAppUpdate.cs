namespace DRASANEX.Domain.ViewModels.DBTables
{
	using System;

	/// <summary>
	/// Class DBTableAppUpdate.
	/// </summary>
	[Serializable]
	public class DBTableAppUpdate
	{
		/// <summary>
		/// Gets or sets the application update new version number.
		/// </summary>
		/// <value>The application update new version number.</value>
		public string AppUpdateNewVersionNumber { get; set; }

		/// <summary>
		/// Gets or sets the name of the Application update new file.
		/// </summary>
		/// <value>The name of the Application update new file.</value>
		public string AppUpdateNewFileName { get; set; }
	}
}
