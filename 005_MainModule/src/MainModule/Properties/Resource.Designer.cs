namespace LANTENOR.IDBAnalyzer.MainModule.Properties {
    using System;
    
    
    /// <summary>
    ///   Eine stark typisierte Ressourcenklasse zum Suchen von lokalisierten Zeichenfolgen usw.
    /// </summary>
    // Diese Klasse wurde von der StronglyTypedResourceBuilder automatisch generiert
    // -Klasse über ein Tool wie ResGen oder Visual Studio automatisch generiert.
    // Um einen Member hinzuzufügen oder zu entfernen, bearbeiten Sie die .ResX-Datei und führen Sie dann ResGen
    // mit der /str-Option erneut aus, oder Sie erstellen Ihr VS-Projekt neu.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Resource {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resource() {
        }
        
        /// <summary>
        ///   Gibt die zwischengespeicherte ResourceManager-Instanz zurück, die von dieser Klasse verwendet wird.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("LANTENOR.IDBAnalyzer.MainModule.Properties.Resource", typeof(Resource).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Überschreibt die CurrentUICulture-Eigenschaft des aktuellen Threads für alle
        ///   Ressourcenzuordnungen mithilfe dieser stark typisierten Ressourcenklasse.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Convert ähnelt.
        /// </summary>
        public static string Button_Convert {
            get {
                return ResourceManager.GetString("Button_Convert", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Define ähnelt.
        /// </summary>
        public static string Button_Define {
            get {
                return ResourceManager.GetString("Button_Define", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Done ähnelt.
        /// </summary>
        public static string Button_Done {
            get {
                return ResourceManager.GetString("Button_Done", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Exit ähnelt.
        /// </summary>
        public static string Button_Exit {
            get {
                return ResourceManager.GetString("Button_Exit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Help ähnelt.
        /// </summary>
        public static string Button_Help {
            get {
                return ResourceManager.GetString("Button_Help", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Sample Files ähnelt.
        /// </summary>
        public static string Button_Sample_Files {
            get {
                return ResourceManager.GetString("Button_Sample_Files", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Select ähnelt.
        /// </summary>
        public static string Button_Select {
            get {
                return ResourceManager.GetString("Button_Select", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Analysis module ähnelt.
        /// </summary>
        public static string label_AnalysisModule {
            get {
                return ResourceManager.GetString("label_AnalysisModule", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Convert Script ähnelt.
        /// </summary>
        public static string Label_ConvertScript {
            get {
                return ResourceManager.GetString("Label_ConvertScript", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Convert SPSS to R ähnelt.
        /// </summary>
        public static string label_ConvertSPSSToR {
            get {
                return ResourceManager.GetString("label_ConvertSPSSToR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Statistical Software ähnelt.
        /// </summary>
        public static string Label_Groupbox {
            get {
                return ResourceManager.GetString("Label_Groupbox", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Merge module ähnelt.
        /// </summary>
        public static string label_MergeModule {
            get {
                return ResourceManager.GetString("label_MergeModule", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Save as file... ähnelt.
        /// </summary>
        public static string Label_SaveAsFile {
            get {
                return ResourceManager.GetString("Label_SaveAsFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Select source folder for the file-conversion ähnelt.
        /// </summary>
        public static string Label_SelectSourceFolderConvert {
            get {
                return ResourceManager.GetString("Label_SelectSourceFolderConvert", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Select target folder for the file-conversion ähnelt.
        /// </summary>
        public static string Label_SelectTargetFolderConvert {
            get {
                return ResourceManager.GetString("Label_SelectTargetFolderConvert", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Source directory: ähnelt.
        /// </summary>
        public static string Label_SourceDir {
            get {
                return ResourceManager.GetString("Label_SourceDir", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Copy the folder &quot;BCG_SyntaxDataFilesR&quot; ähnelt.
        /// </summary>
        public static string Label_SyntaxDataFilesR {
            get {
                return ResourceManager.GetString("Label_SyntaxDataFilesR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Target directory: ähnelt.
        /// </summary>
        public static string Label_TargetDir {
            get {
                return ResourceManager.GetString("Label_TargetDir", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Merge module is not yet available! ähnelt.
        /// </summary>
        public static string MessageBox_MergeModule {
            get {
                return ResourceManager.GetString("MessageBox_MergeModule", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Convert SAS input file into R code ähnelt.
        /// </summary>
        public static string ToolTip_Convert {
            get {
                return ResourceManager.GetString("ToolTip_Convert", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Define Conversion file (*.R)... ähnelt.
        /// </summary>
        public static string ToolTip_SelectConvertScript {
            get {
                return ResourceManager.GetString("ToolTip_SelectConvertScript", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Select source directory... ähnelt.
        /// </summary>
        public static string ToolTip_SelectSourceDirectory {
            get {
                return ResourceManager.GetString("ToolTip_SelectSourceDirectory", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Select target directory... ähnelt.
        /// </summary>
        public static string ToolTip_SelectTargetDirectory {
            get {
                return ResourceManager.GetString("ToolTip_SelectTargetDirectory", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Continue ähnelt.
        /// </summary>
        public static string Warning_Continue {
            get {
                return ResourceManager.GetString("Warning_Continue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Are you sure you want to start the SPSS to R conversion? ähnelt.
        /// </summary>
        public static string Warning_StartConversion {
            get {
                return ResourceManager.GetString("Warning_StartConversion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Warning ähnelt.
        /// </summary>
        public static string Warning_Title {
            get {
                return ResourceManager.GetString("Warning_Title", resourceCulture);
            }
        }
    }
}
