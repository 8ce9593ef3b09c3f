namespace LANTENOR.IDBAnalyzer.AnalysisModule.ViewModels
{
    using DevExpress.Xpf.Grid;
    using global::LANTENOR.IDBAnalyzer.AnalysisModule.Model;
    using global::LANTENOR.IDBAnalyzer.AnalysisModule.Resources;
    using global::LANTENOR.IDBAnalyzer.AnalysisModule.Services;
    using global::LANTENOR.IDBAnalyzer.Contracts;
    using global::LANTENOR.IDBAnalyzer.Contracts.Configuration;
    using global::LANTENOR.IDBAnalyzer.Contracts.Enums;
    using global::LANTENOR.IDBAnalyzer.Contracts.EventArguments;
    using global::LANTENOR.IDBAnalyzer.Contracts.Interfaces;
    using global::LANTENOR.IDBAnalyzer.Contracts.Model;
    using global::LANTENOR.IDBAnalyzer.Contracts.Model.IDBContext;
    using global::LANTENOR.IDBAnalyzer.Contracts.Model.StudyContext;
    using global::LANTENOR.IDBAnalyzer.Contracts.ViewModels;
    using global::LANTENOR.IDBAnalyzer.Contracts.ViewModels.Dialogs;
    using System.ComponentModel;
    using System.Windows;

    public partial class AnalysisModuleViewModel: ModelBase, IModule, IDataErrorInfo
    {        
    }
}
