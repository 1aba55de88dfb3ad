/*
 * Names the server pages and the query parameter keys for app sync batch reads and writes.
 * AppSyncUtil builds its request URLs from these names.
 */
namespace Drasanex.Libra.AppSync {
	public static class AppSyncConst {
		public const string SYNC_URL_BATCH_READ = "Libra.Web.AppSync.AppSyncBatchReadData.aspx";
		public const string SYNC_URL_BATCH_WRITE = "Libra.Web.AppSync.AppSyncBatchWriteData.aspx";

		public const string WEB_PARAM_OPERATION = "Operation";
		public const string WEB_PARAM_ITEMS = "Items";
		public const string WEB_PARAM_RANGE_ITEM = "RangeItem";
		public const string WEB_PARAM_BEGIN = "Begin";
		public const string WEB_PARAM_END = "End";
		public const string WEB_PARAM_FILTER = "Filter";
		public const string WEB_PARAM_UNIQUES = "Uniques";
	}
}
