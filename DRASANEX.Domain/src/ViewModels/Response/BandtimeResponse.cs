/*
 * Band time replies. The action reply reports whether an action was completed and which one. The
 * list reply holds every band time plus the active and next ones. The list is created in the
 * constructor. The active and next band times start null, so the Has* flags read false until they
 * are set.
 */
namespace DRASANEX.Domain.ViewModels.Response
{
    using DRASANEX.Domain.ViewModels.Enums;
    using System;
    using Web.DTO;


    /// <summary>
    /// This is used with the ControllerAjax, AjaxBandtimesActions JSON
    /// </summary>
    [Serializable]
    public class BandtimeActionResponse : BaseResponse
    {
        public BandtimeActionResponse()
        {

        }

        public bool ActionCompleted { get; set; }

        public string ActionUndertaken { get; set; }
    }


    /// <summary>
    /// This is used with the AjaxController, AjaxBandtimes JSON
    /// </summary>
    [Serializable]
    public class BandtimeResponse : BaseResponse
    {
        public BandtimeResponse()
        {
            BandtimeList = new System.Collections.Generic.List<DTOBandTime>();
        }

        public System.Collections.Generic.List<DTOBandTime> BandtimeList { get; set; }

        public DTOBandTime ActiveBandtime { get; set; }

        public DTOBandTime NextBandtime { get; set; }

        public bool HasBandtimeList
        {
            get
            {
                // Throws if BandtimeList has been set to null.
                return BandtimeList.Count > 0;
            }
        }

        public bool HasActiveBandtime
        {
            get
            {
                return ActiveBandtime != null;
            }
        }

        public bool HasNextBandtime
        {
            get
            {
                return NextBandtime != null;
            }
        }
    }
}
