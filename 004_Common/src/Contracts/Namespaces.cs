// Namespaces that files of the program import without using a type of them: each needs to exist.
namespace LANTENOR.IDBAnalyzer.Contracts.Adapters { internal static class NamespaceDoc { } }
namespace LANTENOR.IDBAnalyzer.Contracts.Common { internal static class NamespaceDoc { } }
namespace LANTENOR.IDBAnalyzer.Contracts.Config { internal static class NamespaceDoc { } }
namespace LANTENOR.IDBAnalyzer.Contracts.Data { internal static class NamespaceDoc { } }
namespace LANTENOR.IDBAnalyzer.Contracts.Declarations { internal static class NamespaceDoc { } }
namespace LANTENOR.IDBAnalyzer.Contracts.Enums.AnalysisModule { internal static class NamespaceDoc { } }
namespace LANTENOR.IDBAnalyzer.Contracts.EventArguments { internal static class NamespaceDoc { } }
namespace LANTENOR.IDBAnalyzer.Contracts.ViewModels { internal static class NamespaceDoc { } }
namespace LANTENOR.IDBAnalyzer.Contracts.ViewModels.Dialogs { internal static class NamespaceDoc { } }
namespace LANTENOR.IDBAnalyzer.Contracts.Events { internal static class NamespaceDoc { } }
namespace LANTENOR.IDBAnalyzer.Contracts.Model.BDBContext { internal static class NamespaceDoc { } }
namespace LANTENOR.IDBAnalyzer.Contracts.Model.DataProvider { internal static class NamespaceDoc { } }
namespace LANTENOR.IDBAnalyzer.Contracts.Model.IDBContext.ProxyModel { internal static class NamespaceDoc { } }
namespace LANTENOR.IDBAnalyzer.Contracts.Repositories { internal static class NamespaceDoc { } }
namespace LANTENOR.IDBAnalyzer.Contracts.ServiceInterfaces { internal static class NamespaceDoc { } }
namespace LANTENOR.IDBAnalyzer.Contracts.Services.Repositories { internal static class NamespaceDoc { } }
namespace LANTENOR.IDBAnalyzer.Contracts.Utils { internal static class NamespaceDoc { } }
