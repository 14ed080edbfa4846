// The tests share the program's resource database (SIResourceManager.Context, one per process),
// which is not made for use from several threads at once: they run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace RALTELOR.Tests
{
    /// <summary>
    /// A test whose path reads the program assembly's attributes (the DataContractSerializer looks
    /// there for contract namespaces), among them WPF's ThemeInfo: it runs where WPF does (Windows).
    /// </summary>
    public sealed class WindowsFactAttribute : Xunit.FactAttribute
    {
        public WindowsFactAttribute()
        {
            if (!System.OperatingSystem.IsWindows())
                Skip = "Reads the program assembly's WPF attributes, which load only where WPF runs.";
        }
    }
}
