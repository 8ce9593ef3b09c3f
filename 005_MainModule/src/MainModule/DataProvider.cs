/*
 * Pairs a provider name with an engine instance, and raises a property-change notification through
 * the ModelBase OnPropertyChanged method whenever either value is set.
 */
#region

using LANTENOR.IDBAnalyzer.Contracts.Interfaces;
using LANTENOR.IDBAnalyzer.Contracts.Model;

#endregion

namespace LANTENOR.IDBAnalyzer.MainModule {
	internal class DataProvider : ModelBase, IDataProviderEngine {
		private string _dataProviderName= string.Empty;
		private IDataProviderEngine _dataProviderEngine;

		public string DataProviderName {
			get { return _dataProviderName; }
			set {
				_dataProviderName = value;
				OnPropertyChanged("DataProviderName");
			}
		}

		public IDataProviderEngine DataProviderEngine {
			get { return _dataProviderEngine; }
			set {
				_dataProviderEngine = value;
				OnPropertyChanged("DataProviderEngine");
			}
		}

		/// <summary>
		/// Assigns through the properties rather than the fields, so both change notifications fire
		/// during construction.
		/// </summary>
		public DataProvider(string dataProviderName, IDataProviderEngine engine) {
			DataProviderName = dataProviderName;
			DataProviderEngine = engine;
		}
	}
}
