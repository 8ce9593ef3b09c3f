/*
 * Pairs a data provider engine with a display name. Both values are set through properties that
 * raise PropertyChanged on every assignment, so bound views refresh whenever either one is
 * replaced.
 */
using System.Windows;
using LANTENOR.IDBAnalyzer.Contracts.Configuration;
using LANTENOR.IDBAnalyzer.Contracts.Helper;
using LANTENOR.IDBAnalyzer.Contracts.Interfaces;
using LANTENOR.IDBAnalyzer.Contracts.Model;
using LANTENOR.IDBAnalyzer.MainModule.Conversion;
using LANTENOR.IDBAnalyzer.MainModule.Properties;
using LANTENOR.IDBAnalyzer.Shared.BaseClasses;

/// <summary>
/// The class is declared as an IDataProviderEngine and also holds another engine in
/// DataProviderEngine.
/// </summary>
internal sealed class DataProviderModel : ModelBase, IDataProviderEngine
{
    private string m_DataProviderName = string.Empty;
    private IDataProviderEngine m_DataProviderEngine;

    /// <summary>
    /// Overloaded DataBase constructor
    /// </summary>
    /// <param name="dataProviderName">provider name</param>
    /// <param name="dataProvider">database engine</param>
    public DataProviderModel(string dataProviderName, IDataProviderEngine dataProvider)
    {
        // The constructor assigns through the properties, so construction also raises change
        // notifications for both values.
        this.DataProviderName = dataProviderName;
        this.DataProviderEngine = dataProvider;
    }

    #region Getters/Setters

    /// <summary>
    /// pass database engine - not relevant what engine it is
    /// </summary>
    public IDataProviderEngine DataProviderEngine
    {
        get { return m_DataProviderEngine; }
        set
        {
            // There is no equality check, so assigning the same engine again still notifies.
            m_DataProviderEngine = value;
            this.OnPropertyChanged("DataProviderEngine");
        }
    }

    /// <summary>
    /// database provider name
    /// </summary>
    public string DataProviderName
    {
        get { return m_DataProviderName; }
        set
        {
            // The name field starts as an empty string, but a null passed here is stored as given.
            m_DataProviderName = value;
            this.OnPropertyChanged("DataProviderName");
        }
    }

    #endregion
}
