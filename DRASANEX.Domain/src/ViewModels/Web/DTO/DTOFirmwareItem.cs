/*
 * Firmware item model; ProgrammID is computed from ProgrammIDRaw on every read.
 */
namespace DRASANEX.Domain.ViewModels.Web.DTO
{
    [System.Serializable]
    public class DTOFirmwareItem
    {
        public DTOFirmwareItem()
        {

        }

        public string Name { get; set; }
        /// <summary>
        /// Removes every colon from the raw id, e.g. "0A:1B:2C" gives "0A1B2C"; null or whitespace
        /// gives empty.
        /// </summary>
        public string ProgrammID {
            get
            {
                if (!string.IsNullOrWhiteSpace(this.ProgrammIDRaw))
                {
                    return this.ProgrammIDRaw.Replace(":", string.Empty);
                }
                return string.Empty;
            }
        }
        public System.DateTime BuiltOn { get; set; }
        public System.DateTime Created { get; set; }
        public string CompiledName { get; set; }
        public string ProgrammIDRaw { get; set; }
    }
}
