using System.Collections.Generic;

namespace CanCommon
{
    /// <summary>
    /// The DLC values offered in a DLC column.
    /// </summary>
    public class DlcList : List<uint>
    {
    }
}
