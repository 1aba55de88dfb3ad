/*
 * Serializable enum in which NotSet is 0 and the two application kinds are 1 and 2.
 */
using System;

namespace DRASANEX.Domain.Message
{
    [Serializable]
    public enum EAAppType
    {
        NotSet = 0,
        EAConsoleApplication,
        EAWebsiteApplication
    }
}
