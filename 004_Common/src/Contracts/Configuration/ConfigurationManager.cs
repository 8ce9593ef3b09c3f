/*
 * Loads the application's configuration and hands out views on it. It reads a study XML document
 * whose root holds the country list and the study list, and an Excel workbook, opened with
 * Aspose.Cells, whose first sheet holds analysis-type settings. The constructor loads both files
 * from names that ProjectManager supplies, so ProjectManager must be ready before Instance is
 * first used. Each of the three properties builds its wrapper on first read and returns that same
 * wrapper afterwards.
 */
using Aspose.Cells;
using Contracts.Configuration;
using LANTENOR.IDBAnalyzer.Contracts.Model;
using System;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Xml;

namespace LANTENOR.IDBAnalyzer.Contracts.Configuration
{
    public class ConfigurationManager
    {
        private StudiesConfiguration _StudyConfiguration;

        private CountryListConfiguration _CountryListConfigurationManager;

        private AnalysisTypeConfiguration _AnalysisTypeConfiguration;

        private XmlDocument _StudyConfigDocument;

        private License _AsposeCellsLicense;

        private Workbook _AnalysisConfigWorkbook;

        private Worksheet _AnalysisConfigSheet;

        public ConfigurationManager()
        {

            this._StudyConfigDocument = new XmlDocument();

            this.InitializeConfigManager();

       }

        /// <summary>
        /// Created by the static initializer on first use of the type, so both file loads run at
        /// that moment.
        /// </summary>
        private static readonly ConfigurationManager _instance = new ConfigurationManager();

        public StudiesConfiguration StudiesConfiguration
        {
            get
            {
                if (this._StudyConfiguration == null)
                {
                    XmlNode aStudyListElement = this._StudyConfigDocument.DocumentElement;

                    if (aStudyListElement.ChildNodes != null)
                    {
                        // Children are taken by position: the root's second child node is the
                        // study list and its first is the country list. Swapping them in the file,
                        // or adding an XML comment before them, gives each wrapper the wrong node.
                        this._StudyConfiguration = new StudiesConfiguration(aStudyListElement.ChildNodes[1]);
                    }
                }

                return this._StudyConfiguration;
            }
        }

        public CountryListConfiguration CountryListConfiguration
        {
            get
            {
                if (this._CountryListConfigurationManager == null)
                {
                    XmlNode aCountryListElement = this._StudyConfigDocument.DocumentElement;

                    if (aCountryListElement.ChildNodes != null)
                    {
                        // First child of the root; the order rule in the study getter applies here
                        // too.
                        this._CountryListConfigurationManager = new CountryListConfiguration(aCountryListElement.ChildNodes[0]);
                    }

                }

                return this._CountryListConfigurationManager;

            }
        }

        public AnalysisTypeConfiguration AnalysisTypeConfiguration
        {
            get
            {
                // Stays null and is not cached while the sheet failed to load, so callers must
                // handle a null result; once the sheet exists the wrapper is built once.
                if (this._AnalysisTypeConfiguration == null && this._AnalysisConfigSheet != null)
                {
                    this._AnalysisTypeConfiguration = new AnalysisTypeConfiguration(this._AnalysisConfigSheet);
                }

                return this._AnalysisTypeConfiguration;
            }
        }

        public static ConfigurationManager Instance { get { return _instance; } }

        private void InitializeConfigManager()
        {

            // The XML load is not inside a try, so a missing or malformed study file propagates
            // out of the constructor. Only the workbook step below reports its errors by message
            // box.
            this._StudyConfigDocument.Load(ProjectManager.Instance.GetStudyConfigurationFilename());
            this.LoadAnalysisConfiguration();
        }

        private void LoadAnalysisConfiguration()
        {
            try
            {
                this._AsposeCellsLicense = new License();
                // The licence file is expected in an aspose subfolder next to the executing
                // assembly.
                string shippedFolder = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "aspose/aspose.cells.lic");
                this._AsposeCellsLicense.SetLicense(shippedFolder);

                this._AnalysisConfigWorkbook = new Workbook(ProjectManager.Instance.GetAnalysisConfigurationFilename());

                //Sheet 0 is always the analysis config file
                this._AnalysisConfigSheet = this._AnalysisConfigWorkbook.Worksheets[0];
            }
            catch (Exception ex)
            {
                // Licensing and opening the workbook share one try, so a licence failure also
                // skips the workbook load; either way _AnalysisConfigSheet stays null.
                MessageBox.Show(ex.Message, "Configuration Excel Worksheet Error", MessageBoxButton.OK, MessageBoxImage.Information);
            }
        }
    }
}
