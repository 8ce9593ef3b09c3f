// Namespaces that files of the merge module import without using a type of them: each needs to exist.
namespace LANTENOR.IDBAnalyzer.MergeModule.MergeContext.Scripting { internal static class NamespaceDoc { } }
