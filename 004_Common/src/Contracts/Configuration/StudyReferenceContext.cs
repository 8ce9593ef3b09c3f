/*
 * Holds the studies and countries the UI binds to, built once from ConfigurationManager. They live
 * in observable collections that are never replaced, only cleared and refilled. The country list
 * comes from a per-user XML file under the application data folder when one exists, and from the
 * shipped configuration otherwise. Assigning CountriesReference replaces the list in memory. It
 * then either removes the per-user file, going back to the shipped list, or rewrites the file with
 * the new countries, so the next load sees the same list.
 */
using LANTENOR.IDBAnalyzer.Contracts.Interfaces;
using LANTENOR.IDBAnalyzer.Contracts.Model;
using LANTENOR.IDBAnalyzer.Contracts.Model.IDBContext;
using LANTENOR.IDBAnalyzer.Contracts.Model.StudyContext;
using LANTENOR.IDBAnalyzer.Contracts.Properties;
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml;

namespace LANTENOR.IDBAnalyzer.Contracts.Configuration
{
    public class StudyReferenceContext
    {
        private static StudyReferenceContext _instance;

        private ObservableCollection<Study> _Studies = new ObservableCollection<Study>();

        private ObservableCollection<Country> _Countries = new ObservableCollection<Country>();

        /// <summary>
        /// Builds each Study from the four columns of GetStudies, parsing levels with bool.Parse,
        /// and gives each one the shared StudiesConfiguration for later queries.
        /// </summary>
        private StudyReferenceContext()
        {
            string[,] studiesConfig = ConfigurationManager.Instance.StudiesConfiguration.GetStudies();
            for (int i = 0; i < studiesConfig.GetLength(0); i++)
            {
                _Studies.Add(new Study(
                                        studiesConfig[i, 0],
                                        studiesConfig[i, 1],
                                        studiesConfig[i, 2],
                                        bool.Parse(studiesConfig[i,3]),
										ConfigurationManager.Instance.StudiesConfiguration));
            }

            string[,] countries = LoadCountryList();

            // A null result means LoadCountryList has already shown the error, so the country
            // collection stays empty while the studies remain loaded.
            if (countries == null)
            {
                return;
            }

            for (int i = 0; i < countries.GetLength(0); i++)
            {
                _Countries.Add(new Country(
                                            countries[i, 0],
                                            countries[i, 1],
                                            countries[i, 2]));
            }

        }

        /// <summary>
        /// Created on first call; building it triggers ConfigurationManager's loading if that has
        /// not yet happened.
        /// </summary>
        public static StudyReferenceContext GetInstance()
        {
            if (_instance == null)
            {
                _instance = new StudyReferenceContext();
            }
            return _instance;
        }


        public ObservableCollection<Country> CountriesReference
        {
            // The setter does not swap the collection; it clears and refills _Countries, so
            // controls bound to the existing collection see the change through its notifications.
            set
            {
                SaveCustomCountryList(value);
            }
            get
            {
                return _Countries;
            }
        }

        public ObservableCollection<Study> StudiesReference
        {
            get
            {
                return _Studies;
            }
        }


        /// <summary>
        /// Returns rows of id, ISO and name, preferring the per-user file; returns null after
        /// showing a message when reading fails.
        /// </summary>
        private string[,] LoadCountryList()
        {
            string[,] customCountries;

            try
            {

                //Check to see if we have already save the custom Settings file and load it.
                string path = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + 
                                Contracts.Properties.Settings.Default.InstallationDirectory;
                // Built by plain string concatenation, so InstallationDirectory and
                // COUNTRY_XML_FILENAME must carry their own path separators.
                string customFileName = path + Constants.COUNTRY_XML_FILENAME;

                if (!File.Exists(customFileName))
                {
                    return ConfigurationManager.Instance.CountryListConfiguration.GetCountries();
                }
                else
                {
                    XmlDocument CountryListDocument = new XmlDocument();
                    XmlTextReader readerValidation = new XmlTextReader(customFileName);
                    // Clearing the resolver stops the reader from fetching external resources,
                    // such as a DTD named in the file.
                    readerValidation.XmlResolver = null;
                    CountryListDocument.Load(readerValidation);
                    readerValidation.Close();

                    XmlNode aCountryListElement = CountryListDocument.DocumentElement;

                    // Reads the layout DeleteCountryListFile writes: a root element whose children
                    // carry id and ISO attributes, with the name as text.
                    if (aCountryListElement.ChildNodes != null)
                    {
                        int length = aCountryListElement.ChildNodes.Count;
                        customCountries = new string[length, 3];

                        for (int i = 0; i < length; i++)
                        {
                            customCountries[i, 0] = aCountryListElement.ChildNodes[i].Attributes["id"].Value.ToString();
                            customCountries[i, 1] = aCountryListElement.ChildNodes[i].Attributes["ISO"].Value.ToString();
                            customCountries[i, 2] = aCountryListElement.ChildNodes[i].InnerText;
                        }

                        return customCountries;
                    }
                    else
                    {
                        //The custom country xml file is empty.
                        return ConfigurationManager.Instance.CountryListConfiguration.GetCountries();
                    }
                }

            }

            catch (Exception ex)
            {
                MessageBox.Show(Resource.ErrorMessage_LoadingCountries + ex.ToString());
                return null;
            }
        }


        /// <summary>
        /// The incoming items are copied first because the caller may pass _Countries itself, as in
        /// CountriesReference = CountriesReference. Clearing before copying would then empty the
        /// source and lose every country.
        /// </summary>
        private void SaveCustomCountryList(ObservableCollection<Country> ReferenceCollection)
        {
            ObservableCollection<Country> tmpColl = new ObservableCollection<Country>();

            for (int i = 0; i < ReferenceCollection.Count; i++)
            {
                tmpColl.Add(ReferenceCollection[i]);
            }

            _Countries.Clear();

            // An empty list means going back to the shipped countries: the defaults are loaded
            // into memory, and the per-user file is deleted, not rewritten.
            if (tmpColl.Count == 0)
            {
                string[,] configCountries = ConfigurationManager.Instance.CountryListConfiguration.GetCountries();
                for (int i = 0; i < configCountries.GetLength(0); i++)
                {
                    _Countries.Add(new Country(
                                                configCountries[i, 0],
                                                configCountries[i, 1],
                                                configCountries[i, 2]));
                }
            }
            else
            {
                for (int i = 0; i < tmpColl.Count; i++)
                {   
                    _Countries.Add(tmpColl[i]);
                }
            }

            if (tmpColl.Count == 0)
            {
                //Delete Custom Xml File
                DeleteCountryListFile(true);
            }
            else
            {
                // The file is rewritten from _Countries, which already holds the new list at this
                // point, so the refill above must come before this write.
                DeleteCountryListFile(false);
            }
        }

        /// <summary>
        /// The selected engine must implement ICountryScriptFileProvider, or the explicit cast
        /// throws InvalidCastException. The engine receives a list copy of the current countries
        /// and the merge output directory.
        /// </summary>
        public void WriteCountryListScriptFile()
        {
            ((ICountryScriptFileProvider)ProjectManager.Instance.SelectedDataProvider.DataProviderEngine).WriteCountryListScriptFile(
                _Countries.ToList(), ProjectManager.Instance.MergeOutputDirectory);
        }

        /// <summary>
        /// Creates the folder if needed and always deletes the existing per-user file. When
        /// DeleteOnly is false and countries exist, it then writes a fresh file from _Countries.
        /// </summary>
        private void DeleteCountryListFile(bool DeleteOnly)
        {
            try
            {
                string path = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + 
                                Contracts.Properties.Settings.Default.InstallationDirectory;
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                string customFileName = path + Constants.COUNTRY_XML_FILENAME;

                if (File.Exists(customFileName))
                {
                    File.Delete(customFileName);
                }

                if (DeleteOnly)
                {
                    return;
                }

                if (_Countries.Count != 0)
                {
                    int i;
                    
                    XmlDocument CountryListDocument = new XmlDocument();

					// A minimal document with an empty root named xml is written and read back, so
					// country elements can be added to its DocumentElement before the final save.
					XmlTextWriter textWriter = new XmlTextWriter(customFileName, Encoding.UTF8);
					textWriter.WriteProcessingInstruction("xml", "version='1.0'");
					textWriter.WriteStartElement("xml");
					textWriter.WriteEndElement();
					textWriter.Close();

					CountryListDocument.Load(customFileName);


					XmlNode aCountryListElement = CountryListDocument.DocumentElement;

                    for (i = 0; i < _Countries.Count; i++)
                    {
                        XmlElement aCountryListNode = CountryListDocument.CreateElement("country");

                        aCountryListElement.AppendChild(aCountryListNode);
                        aCountryListNode.SetAttribute("id", _Countries[i].ID);
                        aCountryListNode.SetAttribute("ISO", _Countries[i].ISO.ToString());
                        aCountryListNode.InnerText = _Countries[i].Name;
                    }

                    CountryListDocument.Save(customFileName);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(Resource.ErrorMessage_CountryXMLFile + ex.ToString());
            }
        }


        /// <summary>
        /// Compares ids case-insensitively by lowering both sides and returns the first match, or
        /// null when none matches.
        /// </summary>
        public Country FindCountry(string id)
        {
            foreach (Country aCountry in CountriesReference)
            {
                if (aCountry.ID.ToLower() == id.ToLower())
                    return aCountry;
            }
            return null;
        }


    }
}
