// Stand-in for Silverlight's System.Windows.Ink, System.Windows.Resources and System.Windows.Controls.Data namespaces: empty, so the app's using lines compile.
namespace System.Windows.Ink
{
    internal static class InkNamespace
    {
    }
}

namespace System.Windows.Resources
{
    internal static class ResourcesNamespace
    {
    }
}

namespace System.Windows.Controls.Data
{
    internal static class DataNamespace
    {
    }
}
