/*
 * Name/value pair model; the only constructor stores both values as given, with no checks.
 */
namespace DRASANEX.Domain.ViewModels.Web.DTO
{
    /// <summary>
    /// This is used with the port settings dialog, to add a name/value pair to the port dialog fields
    /// </summary>
    [System.Serializable]
    public class DTOKeyValueItem
    {
        public DTOKeyValueItem(string key, string value)
        {
            this.Key = key;
            this.Value = value;
        }

        public string Key { get; set; }
        public string Value { get; set; }
    }
}
