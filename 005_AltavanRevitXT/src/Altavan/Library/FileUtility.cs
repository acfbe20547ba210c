using Altavan.Library.Extensions;

namespace Altavan.Library.Utilities
{
    public static class FileUtility
    {
        /// <summary>"C:\Lib" becomes "C:\Lib\"; a path that ends with a backslash stays.</summary>
        public static string EnsureBackslashAtEnd(string path) => path.EnsureEndsWithBackslash();
    }
}

// ImportForm imports this namespace; nothing it calls lives there.
namespace Altavan.Library.UILocalization { }
