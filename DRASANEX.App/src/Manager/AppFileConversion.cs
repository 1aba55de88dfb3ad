/*
 * Runs the one-step conversion of stored table files from the V1 layout to V2 through
 * DBTableFileV1Conversion.
 */
using DRASANEX.Data.Mock.Conversion;

namespace DRASANEX.App.Manager
{
    public class AppFileConversion
    {
        public AppFileConversion()
        {
        }

        public void RunConversionV1toV2()
        {
            DBTableFileV1Conversion conversion = new DBTableFileV1Conversion();
            conversion.ConvertFileV1ToV2();
        }
    }
}
