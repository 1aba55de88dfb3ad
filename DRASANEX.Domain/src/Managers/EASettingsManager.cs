/*
 * Prints each public property of a system-settings record as "Name:  value" under a heading that
 * reads "Current settings" or "Updated settings" depending on beforeSave. Any property whose name
 * contains "FileName", compared case-insensitively, is left out. The method is static; the
 * constructor does nothing.
 */
using DRASANEX.Domain.ViewModels.DBTables;
using System;

namespace DRASANEX.Domain.Managers
{
    public class EASettingsManager
    {
        public EASettingsManager()
        {

        }

        public static void ExportValuesToConsole(DBTableSystemSettings settings, bool beforeSave)
        {
            // GetType gives the runtime type, so if a derived settings object is passed, its extra
            // public properties are listed too.
            var type = settings.GetType();
            Console.WriteLine();
            Console.Write("--------------------------------------");
            if (beforeSave)
            {
                Console.WriteLine();
                Console.Write("Current settings:");
            }
            else
            {
                Console.WriteLine();
                Console.Write("Updated settings:");
            }
            Console.WriteLine();
            Console.Write("======================================");
            foreach (var property in type.GetProperties())
            {
                if (property.Name.IndexOf("ChangeFileName", StringComparison.OrdinalIgnoreCase) > -1) continue;
                if (property.Name.IndexOf("FileName", StringComparison.OrdinalIgnoreCase) > -1) continue;
                Console.WriteLine();
                Console.Write("{0}:  {1}", property.Name, property.GetValue(settings));
            }
            Console.WriteLine();
           
        }
    }
}
