/*
 * Flag bits that can be combined; None is 0 and DoNothing is its own bit, 8.
 */
using System;

namespace DRASANEX.Domain.ViewModels.Enums
{
    [Flags]
    public enum DeviceActionRequiredType
    {
        None = 0,
        AddToOpenLns = 1,
        UploadApbFile = 2,
        Commission = 4,
        DoNothing = 8
    }
}
