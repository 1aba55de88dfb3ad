namespace DRASANEX.Domain.ViewModels.DBTables
{
	using System;

	/// <summary>
	/// DBTableBandTime
	/// </summary>
	[Serializable]
	public class DBTableBandTime
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="DBTableBandTime"/> class.
		/// </summary>
		public DBTableBandTime()
		{
		}

		/// <summary>
		/// Gets or sets the key.
		/// </summary>
		/// <value>The key.</value>
		public string Key { get; set; }

		/// <summary>
		/// Gets or sets the description.
		/// </summary>
		/// <value>The description.</value>
		public string Description { get; set; }

		/// <summary>
		/// Gets or sets the restriction.
		/// </summary>
		/// <value>The restriction.</value>
		public int Restriction { get; set; }

		/// <summary>
		/// Gets or sets the name of the restriction.
		/// </summary>
		/// <value>The name of the restriction.</value>
		public string RestrictionName { get; set; }

		/// <summary>
		/// Gets or sets the starts.
		/// </summary>
		/// <value>The starts.</value>
		public string Starts { get; set; }

		/// <summary>
		/// Gets or sets the ends.
		/// </summary>
		/// <value>The ends.</value>
		public string Ends { get; set; }

		/// <summary>
		/// Gets or sets the enforecement rule.
		/// </summary>
		/// <value>The enforecement rule.</value>
		public int EnforecementRule { get; set; }

		/// <summary>
		/// Gets or sets the name of the enforecement rule.
		/// </summary>
		/// <value>The name of the enforecement rule.</value>
		public string EnforecementRuleName { get; set; }
	}
}
