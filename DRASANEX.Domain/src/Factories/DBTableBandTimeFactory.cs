/*
 * Converts band-time entries between the system-settings table and transfer objects, and deletes
 * entries by key. The read direction copies each stored entry into a new DTO and appends it to a
 * list the caller supplies. The write direction updates the stored entry whose key matches, or
 * creates one with a fresh GUID key and adds it to settings before its fields are copied. Times
 * are stored as tick-count strings, and enums are stored as both number and name.
 */
using DRASANEX.CrossCutter.Helper;
using DRASANEX.Domain.ViewModels.DBTables;
using DRASANEX.Domain.ViewModels.Enums;
using DRASANEX.Domain.ViewModels.Web.DTO;
using System;
using System.Collections.Generic;
using System.Linq;


namespace DRASANEX.Domain.Factories
{
	public class DBTableBandTimeFactory
	{
		public DBTableBandTimeFactory()
		{
		}

		public void Map(DBTableSystemSettings settings, List<DTOBandTime> bandTimeList)
		{
			if (bandTimeList == null)
			{
				// The caller owns the target list; entries are appended, so any existing contents
				// are kept.
				throw new NullReferenceException("Collction bandTimeList must be initalised before mapping can be applied.");
			}


			foreach (var entry in settings.BandTimeList)
			{
				var dto = new DTOBandTime();
				dto.Key = entry.Key;
				dto.Description = entry.Description;
                // Restriction and rule are rebuilt from the stored names, not from the integer
                // columns.
                dto.Restriction = entry.RestrictionName.ParseEnum<BandTimeRestrictionType>();
				dto.Starts = entry.Starts.ToDateTime();
				dto.Ends = entry.Ends.ToDateTime();
				dto.EnforecementRule = entry.EnforecementRuleName.ParseEnum<BandTimeRuleType>();
				bandTimeList.Add(dto);
			}
		}

		public void Map(DBTableSystemSettings settings, DTOBandTime bandTime)
		{
			var entry = new DBTableBandTime();
			// A blank key or a key with no match falls through as new.
			var isNew = true;

			if (settings.HasBandTimeList && !string.IsNullOrWhiteSpace(bandTime.Key))
			{
                var existing = settings.BandTimeList.Where(w => w.Key == bandTime.Key).FirstOrDefault();
				if (existing != null)
				{
					entry = existing;
					isNew = false;
				}
			}

			if (isNew == true)
			{
				// A new entry always gets a generated key, so any key the DTO carried is ignored,
				// and the new key is not written back to the DTO.
				entry.Key = Guid.NewGuid().ToString();
				settings.BandTimeList.Add(entry);
			}

			entry.Description = bandTime.Description;
			entry.Restriction = (int)bandTime.Restriction;
			entry.RestrictionName = bandTime.Restriction.ToString();
			// DateTime.Ticks is stored as a decimal string, for example 630822816000000000 for
			// midnight on 1 January 2000.
			entry.Starts = bandTime.Starts.Ticks.ToString();
			entry.Ends = bandTime.Ends.Ticks.ToString();
			entry.EnforecementRule = (int)bandTime.EnforecementRule;
			entry.EnforecementRuleName = bandTime.EnforecementRule.ToString();
		}

		public void Remove(DBTableSystemSettings settings, string key)
		{
			if (settings.HasBandTimeList == true)
			{
                // FirstOrDefault gives null when no entry has this key, and that null is what gets
                // passed to Remove.
                var entry = settings.BandTimeList.Where(w => w.Key == key).FirstOrDefault();
                settings.BandTimeList.Remove(entry);
			}
		}

		
	}
}
