using System;

namespace LANTENOR.IDBAnalyzer.Contracts.Exceptions
{
    /// <summary>
    /// An error whose message is meant for the user.
    /// </summary>
    public class PublicException : Exception
    {
        public PublicException(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// The selected folder holds no data file of a known study.
    /// </summary>
    public class InvalidIDBException : ApplicationException
    {
        public InvalidIDBException() : base("The selected folder does not contain valid IDB data files.")
        {
        }
    }

    public class DuplicateFileException : ApplicationException
    {
        public DuplicateFileException(string extension) : base(string.Format("The selected folder contains data files ({0}) whose first 8 characters are the same.", extension))
        {
        }
    }

    public class FileExtensionNotAvailableException : ApplicationException
    {
        public FileExtensionNotAvailableException(string extension) : base(string.Format("The selected folder does not contain any data files of type {0}.", extension))
        {
        }
    }

    /// <summary>
    /// The file type is missing for some of the selected countries (must not derive from ApplicationException: FileType catches both).
    /// </summary>
    public class FileTypeNotAvailableException : Exception
    {
        public FileTypeNotAvailableException(string fileTypeId, string countryNames)
            : base(string.Format("The file type {0} is not available for the following countries: {1}.", fileTypeId, countryNames))
        {
        }
    }

    /// <summary>
    /// The file type can't be selected (must not derive from ApplicationException: FileType catches both).
    /// </summary>
    public class FileTypeNotSelectableException : Exception
    {
        public FileTypeNotSelectableException() : base("This file type can not be selected together with the file types already selected.")
        {
        }

        public FileTypeNotSelectableException(bool allSelectedCountriesMissing)
            : base(allSelectedCountriesMissing
                ? "This file type is not available for any of the selected countries."
                : "This file type can not be selected together with the file types already selected.")
        {
        }
    }

    public class LinkageFileTypeNotAvailableException : ApplicationException
    {
        public LinkageFileTypeNotAvailableException() : base("The linkage file type needed by this file type is not available.")
        {
        }
    }

    public class InvalidParameterSelectionException : ApplicationException
    {
        public InvalidParameterSelectionException(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// Messages of the parameter selection errors ({0} = number of variables).
    /// </summary>
    public static class Strings
    {
        public const string MIN_ERROR_WEIGHTPARAMETER = "At least {0} weight variable(s) must be selected.";
        public const string MAX_ERROR_WEIGHTPARAMETER = "At most {0} weight variable(s) can be selected.";
        public const string MIN_ERROR_REPLICATEWEIGHTS = "At least {0} replicate weight variable(s) must be selected.";
        public const string MAX_ERROR_REPLICATEWEIGHTS = "At most {0} replicate weight variable(s) can be selected.";
        public const string MIN_ERROR_SCENARIOPARAMETER = "At least {0} variable(s) must be selected.";
        public const string MAX_ERROR_SCENARIOPARAMETER = "At most {0} variable(s) can be selected.";
    }
}
