/*
 * Base response that adds JsonData, an untyped object for grid setting data.
 */
namespace DRASANEX.Domain.ViewModels.Response
{
    using System;

    [Serializable]
    public class GridSettingResponse : BaseResponse
    {
        public object JsonData { get; set; }
    }
}
