using System;

namespace DRASANEX.Domain.ViewModels.Web.DTO
{
    /// <summary>
    /// Descriptive description of activity logging (for tracking user behaviour)
    /// </summary>
    [Serializable]
    public class DTOActivityLog
    {

        public DTOActivityLog() { }

        public int Sequence { get; set; }

        public DateTime LoggedAt { get; set; }

        public string LoggedAtDay { get; set; }

        public string LoggedAtTime { get; set; }

        public string Message { get; set; }
    }
}
