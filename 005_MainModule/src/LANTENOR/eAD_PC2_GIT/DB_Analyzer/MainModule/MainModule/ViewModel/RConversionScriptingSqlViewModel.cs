/*
 * Lets the user choose a source directory, a target directory and a script file, then builds a
 * conversion script from the two directories, writes it to that file and opens it. Each of the
 * three paths is read lazily: while its field is null or empty, the getter loads the last value
 * kept in UserReferenceContext. Each new choice is written back there. The convert command is
 * usable only once all three paths are non-empty, so paths from an earlier session can enable it
 * straight away.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using LANTENOR.IDBAnalyzer.Contracts.Configuration;
using LANTENOR.IDBAnalyzer.Contracts.Helper;
using LANTENOR.IDBAnalyzer.Contracts.Model;
using LANTENOR.IDBAnalyzer.MainModule.Conversion;
using LANTENOR.IDBAnalyzer.MainModule.Properties;
using LANTENOR.IDBAnalyzer.Shared.BaseClasses;
using Microsoft.Win32;

internal sealed class ConversionViewModel : ModelBase
{
    /// <summary>
    /// The command fields are assigned once, in the constructor, through the notifying properties.
    /// </summary>
    private DelegateCommand m_ConvertCommand = null;
    private DelegateCommand m_SelectConvertScriptCommand = null;
    private DelegateCommand m_SelectDataDirectoryCommand = null;

    /// <summary>
    /// Null or empty here means "not loaded yet". The matching property getter replaces it with the
    /// stored last value on its next read.
    /// </summary>
    private string m_ConvertSourceDirectory = null;
    private string m_ConvertTargetDirectory = null;
    private string m_ConversionScriptFile = null;
 
    /// <summary>
    /// Initializes a new instance of the <see cref="ConversionViewModel"/> class.
    /// </summary>
    public ConversionViewModel()
    {
        // Each command pairs a bool predicate that decides if it may run with the action that does
        // the work.
        this.SelectConvertScriptCommand = new DelegateCommand(CanSelectConvertScript, SelectConvertScript);
        this.ConvertCommand = new DelegateCommand(CanConvert, Convert);
        this.SelectDataDirectoryCommand = new DelegateCommand(CanSelectDataDirectory, SelectDataDirectory);

    }

    #region Commands
    /// <summary>
    /// Getter property for ConvertCommand command
    /// </summary>
    public DelegateCommand ConvertCommand
    {
        get
        {
            return m_ConvertCommand;
        }
        set
        {
            m_ConvertCommand = value;
            this.OnPropertyChanged("ConvertCommand");
        }
    }

    /// <summary>
    /// Getter property for the SelectConvertScriptCommand command
    /// </summary>
    public DelegateCommand SelectConvertScriptCommand
    {
        get
        {
            return m_SelectConvertScriptCommand;
        }

        set
        {
            m_SelectConvertScriptCommand = value;
            this.OnPropertyChanged("SelectConvertScriptCommand");
        }
    }

    /// <summary>
    /// Getter property for SelectDataDirectoryCommand
    /// </summary>
    public DelegateCommand SelectDataDirectoryCommand
    {
        get
        {
            return m_SelectDataDirectoryCommand;
        }

        set
        {
            m_SelectDataDirectoryCommand = value;
            this.OnPropertyChanged("SelectDataDirectoryCommand");
        }
    }
    #region Command "methods"

    /// <summary>
    /// Always true, so choosing a script file is never blocked.
    /// </summary>
    private bool CanSelectConvertScript(object param)
    {
        return true;
    }

    private void SelectConvertScript(object param)
    {
        // A save dialog is used so the user can name a file that does not exist yet. Overwriting
        // is not prompted here because Convert asks before it replaces an existing file.
        SaveFileDialog oSaveFileDialog = new SaveFileDialog();

        oSaveFileDialog.Filter = Resource.Label_SyntaxDataFilesR;
        oSaveFileDialog.OverwritePrompt = false;
        oSaveFileDialog.Title = Resource.Label_SaveAsFile;
        // Only the bare name is prefilled, so "C:\scripts\conv.r" is shown as "conv".
        oSaveFileDialog.FileName = System.IO.Path.GetFileNameWithoutExtension(this.ConversionScriptFile);

        if (oSaveFileDialog.ShowDialog().GetValueOrDefault())
        { 
            this.ConversionScriptFile = oSaveFileDialog.FileName;
            // The setter notifies only on a change, so this also notifies when the same file is
            // picked again.
            this.OnPropertyChanged("ConversionScriptFile");
        }
        else
        { 
            // After a cancel, the next getter read finds the field empty and reloads the stored
            // last file. The write-back below therefore keeps the previous choice.
            this.ConversionScriptFile = string.Empty;
        }

        UserReferenceContext.GetInstance().LastConversionScriptFile = this.ConversionScriptFile;
        this.m_ConvertCommand.CanExecute(null);
    }
    /// <summary>
    /// All three getters are read here, so any of them may be filled from the stored values first.
    /// </summary>
    private bool CanConvert(object param)
    {
        return !string.IsNullOrEmpty(this.ConvertSourceDirectory) &&
               !string.IsNullOrEmpty(this.ConvertTargetDirectory) &&
               !string.IsNullOrEmpty(this.ConversionScriptFile);
    }

    /// <summary>
    /// Builds the conversion script from the source and target directories,
    /// writes it to the selected script file and opens it
    /// </summary>
    private void Convert(object param)
    {
        // The user is asked only when the file already exists. Answering No, which is also the
        // default button, leaves the file untouched. A new file is written without asking.
        if (System.IO.File.Exists(this.ConversionScriptFile) && MessageBox.Show(Resource.Warning_StartConversion + Environment.NewLine +
                                                                      this.ConversionScriptFile + Environment.NewLine +
                                                                        Resource.Warning_Continue,
                                                                        Resource.Warning_Title,
                                                                        MessageBoxButton.YesNo, MessageBoxImage.Question,
                                                                        MessageBoxResult.No) == MessageBoxResult.No)
        {
            return; // Do not try it
        }

        // The source directory is passed first and the target directory second. The script is
        // built before its text is read.
        RConversionScriptingProcess conversionScript =
            new RConversionScriptingProcess(this.ConvertSourceDirectory, this.ConvertTargetDirectory);

        conversionScript.BuildScript();

        string scriptHeader = conversionScript.GetScript();

        // StreamWriter creates the file or replaces the content of an existing one.
        System.IO.StreamWriter sw =
                             new System.IO.StreamWriter(this.ConversionScriptFile);



        sw.Write(scriptHeader);

        sw.Close();

        // The written script is passed to Process.Start so that it is opened once writing is done.
        System.Diagnostics.Process.Start(this.ConversionScriptFile);

    }

    #endregion

    private bool CanSelectDataDirectory(object param)
    {
        return true;
    }
    private void SelectDataDirectory(object param)
    {
        // The command parameter must be non-null. It selects the branch: "ConvertSource" or
        // "ConvertTarget". Any other value changes nothing.
        string currentCommand = param.ToString();

        // The folder dialog text matches the branch taken. The empty fallback is never reached by
        // either branch below.
        string description = (currentCommand == "ConvertSource" ?
                              Resource.Label_SelectSourceFolderConvert :
                              currentCommand == "ConvertTarget" ?
                              Resource.Label_SelectTargetFolderConvert : string.Empty);

        if (currentCommand == "ConvertSource")
        {
            // The current directory is passed as the starting point. Whatever GetFolder returns
            // becomes the new source and is stored as the last source directory.
            this.ConvertSourceDirectory = CtrlUtility.GetFolder(this.ConvertSourceDirectory, description);
            this.OnPropertyChanged("ConvertSourceDirectory");
            UserReferenceContext.GetInstance().LastConversionSourceDirectory = this.ConvertSourceDirectory;
        }
        else if (currentCommand == "ConvertTarget")
        {
            // Same as the source branch, but for the target directory and its stored value.
            this.ConvertTargetDirectory = CtrlUtility.GetFolder(this.ConvertTargetDirectory, description);
            this.OnPropertyChanged("ConvertTargetDirectory");
            UserReferenceContext.GetInstance().LastConversionTargetDirectory = this.ConvertTargetDirectory;
        }
    }

    #endregion


    #region Property Data
    /// <summary>
    /// Getter/Setter property for the data base directory to be converted from
    /// </summary>
    public string ConvertSourceDirectory
    {
        get
        {
            // For example, after ConvertSourceDirectory is set to "", the next read returns
            // LastConversionSourceDirectory and caches it in the field.
            if (string.IsNullOrEmpty(this.m_ConvertSourceDirectory))
            {
                this.m_ConvertSourceDirectory = UserReferenceContext.GetInstance().LastConversionSourceDirectory;

            }
            return this.m_ConvertSourceDirectory;
        }

        set
        {
            // The equality check keeps repeated assignments of the same path from raising
            // PropertyChanged again.
            if (this.m_ConvertSourceDirectory != value)
            {
                this.m_ConvertSourceDirectory = value;
                this.OnPropertyChanged("ConvertSourceDirectory");
            }
        }
    }

    /// <summary>
    /// Getter/Setter property for the data base out-directory to be converted into
    /// </summary>
    public string ConvertTargetDirectory
    {
        get
        {
            // Lazy fallback to the last stored target directory, as for the source directory.
            if (string.IsNullOrEmpty(this.m_ConvertTargetDirectory))
            {
                this.m_ConvertTargetDirectory = UserReferenceContext.GetInstance().LastConversionTargetDirectory;

            }
            return this.m_ConvertTargetDirectory;
        }

        set
        {
            if (this.m_ConvertTargetDirectory != value)
            {
                this.m_ConvertTargetDirectory = value;
                this.OnPropertyChanged("ConvertTargetDirectory");
            }
        }
    }

    /// <summary>
    /// Getter/Setter property for the conversion script file
    /// </summary>
    public string ConversionScriptFile
    {
        get
        {
            // Lazy fallback to the last stored script file. This is what restores the previous
            // file after a cancelled selection.
            if (string.IsNullOrEmpty(this.m_ConversionScriptFile))
            {
                this.m_ConversionScriptFile = UserReferenceContext.GetInstance().LastConversionScriptFile;

            }

            return this.m_ConversionScriptFile;
        }

        set
        {
            // The script path is notified only when it really changes.
            if (this.m_ConversionScriptFile != value)
            {
                this.m_ConversionScriptFile = value;
                this.OnPropertyChanged("ConversionScriptFile");
            }
        }
    }

    #endregion
}
