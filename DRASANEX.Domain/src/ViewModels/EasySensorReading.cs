using DRASANEX.CrossCutter.Helper;

namespace DRASANEX.Domain.ViewModels
{
    public class EasySensorReading
    {
        public EasySensorReading() { }

        /// <summary>
        /// Voltage
        /// </summary>
        public int Voltage16bit { get; set; }

        /// <summary>
        /// Pulse Count
        /// </summary>
        public int PusleCount { get; set; }

        /// <summary>
        /// Update all properties from formatted data
        /// </summary>
        /// <param name="formattedData"></param>
        public void UpdateData(string formattedData)
        {
            var extract = EasySwitchHelper.ExtractFormattedValue(formattedData);

            if(extract.Length == 2)
            {
                this.Voltage16bit = ConversionHelpers.ConvertToInt(extract[0]);
                this.PusleCount = ConversionHelpers.ConvertToInt(extract[1]);
            }
        }

        /// <summary>
        /// 10 bit voltage approximation
        /// </summary>
        /// <returns>Int</returns>
        public int Voltage10Bit()
        {
            return System.Convert.ToInt32(System.Convert.ToString(this.Voltage16bit, 2).PadLeft(16, '0').Substring(2, 10), 2);
        }
    }
}
