using System.Runtime;
using System.Runtime.CompilerServices;

namespace RebroLinkBimRvCore
{
    public class BimRvCore
    {
        private static bool isInitialized = false;
    }
}
