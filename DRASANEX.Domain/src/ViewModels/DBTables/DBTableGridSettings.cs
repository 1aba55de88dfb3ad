/*
 * Holds a grid's saved DataTables state as an untyped, serializable object.
 */
using System;

namespace DRASANEX.Domain.ViewModels.DBTables
{
    [Serializable]
    public class DBTableGridSettings
    {
        public object DataTablesState { get; set; }
    } 
}
