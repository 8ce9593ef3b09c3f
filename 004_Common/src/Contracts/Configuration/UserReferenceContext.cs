/*
 * Keeps the user's last-used paths and choices in memory and saves them to an XML file under the
 * application data folder. The single instance reads the file when first requested. The properties
 * are plain get and set, and nothing is written until SaveUserConfiguration is called. Loading
 * matches settings to child elements only by position, so the save order of the seven elements and
 * the load switch must stay in step. Element names are written but never read back.
 */
using LANTENOR.IDBAnalyzer.Contracts.Properties;
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml;

namespace LANTENOR.IDBAnalyzer.Contracts.Configuration
{
    public class UserReferenceContext
    {
        private static UserReferenceContext _instance;

        private string _LastIDBPath = string.Empty;

        private string _LastAnalyzeFile = string.Empty;

        private string _LastAnalyzeFilesSurvey = string.Empty;

        private string _SelectedStatisticalSoftware = string.Empty;

		/// <summary>
		/// These three start as null, unlike the empty-string fields above, until a saved file
		/// supplies them.
		/// </summary>
		private string _LastConvSrcDirectory;

        private string _LastConvTargetDirectory;

        private string _LastConvScriptFile;

        private UserReferenceContext()
        {
            LoadUserConfiguration();
        }

        /// <summary>
        /// Created on first call, which is when the settings file is read; later changes to the
        /// file are not picked up by this instance.
        /// </summary>
        public static UserReferenceContext GetInstance()
        {
            if (_instance == null)
            {
                _instance = new UserReferenceContext();
            }
            return _instance;
        }

        public string LastIDBPath
        {
            set
            {
                _LastIDBPath = value;
            }
            get
            {
                return _LastIDBPath;
            }
        }

        public string LastAnalyzeFile
        {
            set
            {
                _LastAnalyzeFile = value;
            }
            get
            {
                return _LastAnalyzeFile;
            }
        }

        public string LastAnalyzeFilesSurvey
        {
            set
            {
                _LastAnalyzeFilesSurvey = value;
            }
            get
            {
                return _LastAnalyzeFilesSurvey;
            }
        }


        public string SelectedStatisticalSoftware
        {
            set
            {
                _SelectedStatisticalSoftware = value;
            }
            get
            {
                return _SelectedStatisticalSoftware;
            }
        }

		public string LastConversionSourceDirectory
		{
			get { return _LastConvSrcDirectory; }
			set { _LastConvSrcDirectory = value; }
		}

        public string LastConversionTargetDirectory
        {
            get { return _LastConvTargetDirectory; }
            set { _LastConvTargetDirectory = value; }
        }

        public string LastConversionScriptFile 
        {
            get { return _LastConvScriptFile; }
            set { _LastConvScriptFile = value; }
        }

        private void LoadUserConfiguration()
        {
            try
            {
                string path = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData)+ 
                                Contracts.Properties.Settings.Default.InstallationDirectory;
                // Built by plain concatenation, in the same folder as the per-user country file.
                string customFileName = path + Constants.USERCONFIG_XML_FILENAME;

                if (File.Exists(customFileName))
                {
                    XmlDocument UserSettingsDocument = new XmlDocument();
                    XmlTextReader readerValidation = new XmlTextReader(customFileName);
                    // No external resources named in the file are resolved while loading.
                    readerValidation.XmlResolver = null;
                    UserSettingsDocument.Load(readerValidation);

                    XmlNode aUserSettingsElement = UserSettingsDocument.DocumentElement;

                    if (aUserSettingsElement.ChildNodes != null)
                    {
                        int length = aUserSettingsElement.ChildNodes.Count;

                        // Index i selects the property: 0 the IDB path, 1 the analysis file, 2 its
                        // survey, 3 the statistical software, and 4 to 6 the conversion source,
                        // target and script. A file with fewer children leaves the later
                        // properties at their defaults, and extra children are ignored.
                        for (int i = 0; i < length; i++)
                        {
                            switch (i)
                            {
                                case 0:
                                    this.LastIDBPath = aUserSettingsElement.ChildNodes[i].InnerText;
                                    break;

                                case 1:
                                    this.LastAnalyzeFile = aUserSettingsElement.ChildNodes[i].InnerText;
                                    break;

                                case 2:
                                    this.LastAnalyzeFilesSurvey = aUserSettingsElement.ChildNodes[i].InnerText;
                                    break;

                                case 3:
                                    this.SelectedStatisticalSoftware = aUserSettingsElement.ChildNodes[i].InnerText;
                                    break;

                                case 4:
                                    this.LastConversionSourceDirectory = aUserSettingsElement.ChildNodes[i].InnerText;
                                    break;

                                case 5:
                                    this.LastConversionTargetDirectory = aUserSettingsElement.ChildNodes[i].InnerText;
                                    break;

                                case 6:
                                    this.LastConversionScriptFile = aUserSettingsElement.ChildNodes[i].InnerText;
				                    break;
                            }
                        }
                    }


                    readerValidation.Close();

                }

            }

            catch (Exception ex)
            {
                // Errors are reported but not rethrown, so the instance is still created, keeping
                // any values read before the failure.
                MessageBox.Show(Resource.ErrorMessage_LoadingUserSettings + ex.ToString());
            }
        }


        /// <summary>
        /// Rewrites the whole file. It deletes any old copy, writes an empty root named xml,
        /// reloads it, and adds seven elements in the order LoadUserConfiguration expects.
        /// </summary>
        public void SaveUserConfiguration()
        {

            try
            {
                string path = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData)+ 
                                Contracts.Properties.Settings.Default.InstallationDirectory;

                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }

                string customFileName = path + Constants.USERCONFIG_XML_FILENAME;

                if (File.Exists(customFileName))
                {
                    File.Delete(customFileName);
                }

                XmlDocument UserSettingsDocument = new XmlDocument();
                XmlTextWriter textWriter = new XmlTextWriter(customFileName, Encoding.UTF8);
                textWriter.WriteProcessingInstruction("xml", "version='1.0'");
                textWriter.WriteStartElement("xml");
                textWriter.WriteEndElement();
                textWriter.Close();

                UserSettingsDocument.Load(customFileName);

                XmlNode aUserSettingsElement = UserSettingsDocument.DocumentElement;

                XmlElement aUserSettingsNode; // Create new XmlElement

                aUserSettingsNode = UserSettingsDocument.CreateElement("IDBLocalHome"); // Element name
                aUserSettingsElement.AppendChild(aUserSettingsNode); // Add new node
                // Values are wrapped in CDATA so characters such as & or < in paths are stored as
                // text. A null value gives an empty section, which reloads as an empty string
                // rather than null.
                aUserSettingsNode.InnerXml = "<![CDATA[" + this.LastIDBPath + "]]>";

                aUserSettingsNode = UserSettingsDocument.CreateElement("AnalysisFile"); // Element name
                aUserSettingsElement.AppendChild(aUserSettingsNode); // Add new node
                aUserSettingsNode.InnerXml = "<![CDATA[" + this.LastAnalyzeFile + "]]>";

                aUserSettingsNode = UserSettingsDocument.CreateElement("AnalysisFileSurvey"); // Element name
                aUserSettingsElement.AppendChild(aUserSettingsNode); // Add new node
                aUserSettingsNode.InnerXml = "<![CDATA[" + this.LastAnalyzeFilesSurvey + "]]>";

                aUserSettingsNode = UserSettingsDocument.CreateElement("SelectedSTATProgram"); // Element name
                aUserSettingsElement.AppendChild(aUserSettingsNode); // Add new node
                // This value is set as raw markup without CDATA, so it must not contain characters
                // such as < or & that would not parse as XML text.
                aUserSettingsNode.InnerXml = this.SelectedStatisticalSoftware;

                // Positions 4 to 6 are the conversion settings; adding a new element anywhere but
                // at the end would shift what the loader assigns to each property.
                aUserSettingsNode = UserSettingsDocument.CreateElement("ConversionSourceDirectory"); // Element name
				aUserSettingsElement.AppendChild(aUserSettingsNode); // Add new node
                aUserSettingsNode.InnerXml = "<![CDATA[" + this.LastConversionSourceDirectory + "]]>";

                aUserSettingsNode = UserSettingsDocument.CreateElement("ConversionTargetDirectory"); // Element name
				aUserSettingsElement.AppendChild(aUserSettingsNode); // Add new node
                aUserSettingsNode.InnerXml = "<![CDATA[" + this.LastConversionTargetDirectory + "]]>";

                aUserSettingsNode = UserSettingsDocument.CreateElement("ConversionScriptFile"); // Element name
				aUserSettingsElement.AppendChild(aUserSettingsNode); // Add new node
                aUserSettingsNode.InnerXml = "<![CDATA[" + this.LastConversionScriptFile + "]]>";

                UserSettingsDocument.Save(customFileName);

            }


            catch (Exception ex)
            {
                MessageBox.Show(Resource.ErrorMessage_UserSettingsFile + ex.ToString());
            }
        }

    }


}
