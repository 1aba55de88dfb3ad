/*
 * Builds the app sync batch requests: a read GETs rows back as a JSON array, and a write POSTs a
 * JSON body. Each appends a page name to the manager's AppUrl, adds query parameters only for the
 * inputs that are given, and sends through LibraSessionManager, which attaches the session.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Drasanex.Data.Json;
using Drasanex.Net;

namespace Drasanex.Libra.AppSync {
	public static class AppSyncUtil {
		public static JsonArray BatchRead(
			Kernel kernel,
			LibraSessionManager sessionManager,
			Guid operationId,
			string[] itemNames,
			string rangeItem,
			DateTime begin,
			DateTime end,
			JsonDictionary filter,
			ILogger logger
		) {
			ArgumentValidation.CheckNull("kernel", kernel);
			ArgumentValidation.CheckNull("sessionManager", sessionManager);
			ArgumentValidation.CheckEmpty("operationId", operationId);

			var urlBuilder = new SimpleUrlBuilder(sessionManager.AppUrl + AppSyncConst.SYNC_URL_BATCH_READ)
				.Add(AppSyncConst.WEB_PARAM_OPERATION, operationId);
			// With no item names the Items parameter is left out entirely.
			if (itemNames != null && itemNames.Length > 0) {
				urlBuilder.Add(AppSyncConst.WEB_PARAM_ITEMS, CUtil.Join(itemNames, ","));
			}
			// begin and end are sent only alongside a range item; without one they are ignored.
			if (!string.IsNullOrEmpty(rangeItem)) {
				urlBuilder.Add(AppSyncConst.WEB_PARAM_RANGE_ITEM, rangeItem)
					.Add(AppSyncConst.WEB_PARAM_BEGIN, begin)
					.Add(AppSyncConst.WEB_PARAM_END, end);
			}
			if (filter != null) {
				urlBuilder.Add(AppSyncConst.WEB_PARAM_FILTER, filter.ToString());
			}

			return sessionManager.RequestJson<JsonArray>(kernel, urlBuilder, new WebRequestOptions("GET"), logger);
		}

		public static void BatchWrite(
			Kernel kernel,
			LibraSessionManager sessionManager,
			string[] quickUniques,
			string[] otherUniques,
			JsonDictionary postData,
			ILogger logger
		) {
			ArgumentValidation.CheckNull("kernel", kernel);
			ArgumentValidation.CheckNull("sessionManager", sessionManager);
			ArgumentValidation.CheckNull("postData", postData);

			var urlBuilder = new SimpleUrlBuilder(sessionManager.AppUrl + AppSyncConst.SYNC_URL_BATCH_WRITE);
			string uniques = null;
			// Uniques is sent only when quickUniques has entries; with none, otherUniques is
			// dropped too. The list is prefixed by its total count, so quick [a,b] and other [c]
			// give 3,a,b,c.
			if (quickUniques != null && quickUniques.Length > 0) {
				var uniqueList = new List<string>(quickUniques);
				if (otherUniques != null && otherUniques.Length > 0) {
					uniqueList.AddRange(otherUniques);
				}
				uniqueList.Insert(0, uniqueList.Count.ToString(CultureInfo.InvariantCulture));
				uniques = CUtil.Join(uniqueList, ",");
			}
			if (uniques != null) {
				urlBuilder.Add(AppSyncConst.WEB_PARAM_UNIQUES, uniques);
			}

			// The response bytes are not returned, but a reply in the server's error JSON format
			// still throws.
			sessionManager.Request(kernel, urlBuilder, new WebRequestOptions("POST", System.Text.Encoding.UTF8.GetBytes(postData.ToString())), logger);
		}
	}
}
