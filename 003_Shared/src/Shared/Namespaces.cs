// Namespaces that files of the other parts name in a using line only; each holds one internal
// marker type so that the namespace exists in this assembly.
namespace LANTENOR.IDBAnalyzer.Shared.BaseClasses.GridStyle { internal static class NamespaceMarker { } }
namespace LANTENOR.IDBAnalyzer.Shared.Helpers { internal static class NamespaceMarker { } }
namespace LANTENOR.IDBAnalyzer.Shared.ServiceProvider { internal static class NamespaceMarker { } }
namespace LANTENOR.IDBAnalyzer.Shared.Repositories { internal static class NamespaceMarker { } }
namespace LANTENOR.IDBAnalyzer.Shared.DialogPresenter { internal static class NamespaceMarker { } }
namespace LANTENOR.IDBAnalyzer.Shared.Security { internal static class NamespaceMarker { } }
namespace LANTENOR.IDBAnalyzer.Shared.Resources { internal static class NamespaceMarker { } }
namespace LANTENOR.IDBAnalyzer.Shared.Model.DataAccess { internal static class NamespaceMarker { } }
namespace LANTENOR.IDBAnalyzer.Shared.DPEngine.Enum { internal static class NamespaceMarker { } }
namespace LANTENOR.IDBAnalyzer.Shared.DPEngine.Provider.SPSS.Commands { internal static class NamespaceMarker { } }
namespace LANTENOR.IDBAnalyzer.Shared.Factory { internal static class NamespaceMarker { } }
namespace LANTENOR.IDBAnalyzer.Shared.Manager { internal static class NamespaceMarker { } }
namespace LANTENOR.IDBAnalyzer.Shared.Utils.Logger { internal static class NamespaceMarker { } }
namespace LANTENOR.IDBAnalyzer.Shared.Extensions { internal static class NamespaceMarker { } }
namespace LANTENOR.IDBAnalyzer.Shared.AnalyzeDefinitions { internal static class NamespaceMarker { } }
namespace LANTENOR.IDBAnalyzer.Shared.DP.Contracts.Providers { internal static class NamespaceMarker { } }
namespace LANTENOR.IDBAnalyzer.Shared.Util { internal static class NamespaceMarker { } }
namespace LANTENOR.IDBAnalyzer.Shared.ExceptionHand { internal static class NamespaceMarker { } }
