using System.Collections.Generic;

namespace CanCommon
{
    /// <summary>
    /// The software channel names offered in a channel column.
    /// </summary>
    public class SoftwareChannelsList : List<string>
    {
    }
}
