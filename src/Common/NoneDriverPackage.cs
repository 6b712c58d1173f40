/*
 * A PrinterDriverInfo subtype that adds no members or behavior of its own.
 */
using iPrint.Common.Print;

namespace iPrintManage.Common
{
    public class NoneDriverPackage : PrinterDriverInfo
    {
        public NoneDriverPackage()
        {
        }
    }
}
