/*
 * Routes the data, metadata, macro, log, error and country-script interfaces to separate provider
 * objects, so callers see one engine while the work is done elsewhere. The public Start fills the
 * six provider fields from GetElementFactory, and each explicit interface member below passes its
 * arguments and result straight through to the matching field. Start must run before any interface
 * call, because until then the fields are null and a forwarded call throws NullReferenceException.
 */
using LANTENOR.IDBAnalyzer.Contracts.Interfaces;
using LANTENOR.IDBAnalyzer.Contracts.Model.IDBContext;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;

namespace LANTENOR.IDBAnalyzer.Shared.DPEngine {
    public abstract partial class DataProcessingEngine : ISPSSDataProcessingEngine, IDataProvider, IMetaDataProvider, IMacroEngine, ILogProvider, IErrorProvider, IDataProviderEngine, ICountryScriptFileProvider, ISASDataProcessingEngine, IRDataProcessingEngine {
        /// <summary>
        /// Assigned in Start; every forwarding member below reads one of these fields.
        /// </summary>
        IDataProvider dataProvider;
        IMetaDataProvider metaDataProvider;
        ILogProvider logProvider;
        IErrorProvider errorProvider;
        IMacroEngine macroEngine;
        ICountryScriptFileProvider countryScriptFileProvider;

        public DataProcessingEngine() {

        }

        /// <summary>
        /// Calls GetElementFactory once per provider. An override must call base.Start, or the
        /// fields stay null and every interface call fails. Calling Start again replaces all six
        /// providers.
        /// </summary>
        public virtual void Start() {
            dataProvider = GetElementFactory().GetDataProvider();
            metaDataProvider = GetElementFactory().GetMetaDataProvider();
            logProvider = GetElementFactory().GetLogProvider();
            errorProvider = GetElementFactory().GetErrorProvider();
            macroEngine = GetElementFactory().GetMacroEngine();
            countryScriptFileProvider = GetElementFactory().GetCountryScriptFileEngine();
        }

        #region IDataProvider Calls
        /// <summary>
        /// IDataProvider and IMetaDataProvider both declare SetDataSource(string); explicit
        /// implementation keeps them apart. Each call reaches a different provider, so a source set
        /// through one interface is not seen by the other.
        /// </summary>
        void IDataProvider.SetDataSource(string dataStatetemnt) {
            dataProvider.SetDataSource(dataStatetemnt);
        }

        object[] IDataProvider.GetData(IVariableInfo varInfo, int caseNumber) {
            return dataProvider.GetData(varInfo, caseNumber);
        }

        int IDataProvider.GetObservationCount() {
            return dataProvider.GetObservationCount();
        }
        #endregion

        #region IMacroEngine Calls
        /// <summary>
        /// This is the macro engine's own Start, separate from the public Start above; it does not
        /// fill the provider fields.
        /// </summary>
        void IMacroEngine.Start() {
            macroEngine.Start();
        }

        void IMacroEngine.Stop() {
            macroEngine.Stop();
        }

        void IMacroEngine.StopAndQuit() {
            macroEngine.StopAndQuit();
        }

        void IMacroEngine.Interrupt() {
            macroEngine.Interrupt();
        }

        void IMacroEngine.RunScript(string scriptStatement, bool suppressDisplay) {
            macroEngine.RunScript(scriptStatement, suppressDisplay);
        }

        void IMacroEngine.RunScriptFile(string sSyntaxFilePath) {
            macroEngine.RunScriptFile(sSyntaxFilePath);
        }

        void IMacroEngine.RemoveTempFiles() {
            macroEngine.RemoveTempFiles();
        }
        #endregion

        #region ILogProvider Calls
        string ILogProvider.GetLogContent() {
            return logProvider.GetLogContent();
        }
        #endregion

        #region IErrorProvider
        /// <summary>
        /// Handlers are attached to the current error provider, not to this object. Subscribing
        /// before Start throws. After Start runs again, earlier handlers stay on the replaced
        /// provider and no longer receive the new provider's errors.
        /// </summary>
        event EventHandler IErrorProvider.ErrorOccurred {
            add {
                errorProvider.ErrorOccurred += value;
            }
            remove {
                errorProvider.ErrorOccurred -= value;
            }
        }

        bool IErrorProvider.HasErrors() {
            return errorProvider.HasErrors();
        }

        string IErrorProvider.GetErrorMessage() {
            return errorProvider.GetErrorMessage();
        }
        #endregion

        #region IMetaDataProvider
        /// <summary>
        /// Sets the metadata provider's source only; the data provider keeps its own source.
        /// </summary>
        void IMetaDataProvider.SetDataSource(string dataStatement) {
            metaDataProvider.SetDataSource(dataStatement);
        }

        string[,] IMetaDataProvider.GetVariables(bool includeDuplicates) {
            return metaDataProvider.GetVariables(includeDuplicates);
        }

        int IMetaDataProvider.GetVariablesCount() {
            return metaDataProvider.GetVariablesCount();
        }

        IVariableFormat IMetaDataProvider.GetVariableFormats(string sVarName) {
            return metaDataProvider.GetVariableFormats(sVarName);
        }

        IVariableInfo IMetaDataProvider.GetVariableInfo(string varname) {
            return metaDataProvider.GetVariableInfo(varname);
        }

        void IMetaDataProvider.TestDataSource(string dataStatement) {
            metaDataProvider.TestDataSource(dataStatement);
        }
        #endregion

        void IMetaDataProvider.SetVariableValueLabels(string varname, string[] values, string[] labels) {
            metaDataProvider.SetVariableValueLabels(varname, values, labels);
        }

        #region ICountryScriptFileProvider
        void ICountryScriptFileProvider.WriteCountryListScriptFile(List<Country> countries, string filePathName) {
            countryScriptFileProvider.WriteCountryListScriptFile(countries, filePathName);
        }
        #endregion 

        /// <summary>
        /// Returns this same instance typed as IDataProviderEngine; no new object is created.
        /// </summary>
        public IDataProviderEngine DataProviderEngine {
            get {
                return this;
            }
        }
    }
}
