/*
 * Carries a list of firmware items, created empty in the constructor so HasFirmwareList can count
 * it without a null check.
 */
namespace DRASANEX.Domain.ViewModels.Response
{
    using System;
    using System.Collections.Generic;

    using DRASANEX.Domain.ViewModels.Web.DTO;

    [Serializable]
    public class FirmwareAvailableResponse : BaseResponse
    {
        public List<DTOFirmwareItem> FirmwareList { get; set; }

        public FirmwareAvailableResponse()
        {
            FirmwareList = new List<DTOFirmwareItem>();
        }

        public bool HasFirmwareList
        {
            get
            {
                // False for an empty list.
                return FirmwareList.Count > 0;
            }
        }
    }
}
