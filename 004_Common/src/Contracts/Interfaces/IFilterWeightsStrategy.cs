/*
 * A strategy, identified by a FilterWeightsStudy value, that runs weights filtering for one
 * selected file type using its settable CurrentStudy and FileTypes.
 */
using System.Collections.Generic;
using LANTENOR.IDBAnalyzer.Contracts.Enums;
using LANTENOR.IDBAnalyzer.Contracts.Model.StudyContext;

namespace LANTENOR.IDBAnalyzer.Contracts.Interfaces
{
    public interface IFilterWeightsStrategy
    {
        FilterWeightsStudy ID { get; }

        IList<FileType> FileTypes { get; set; }

        Study CurrentStudy { get; set; }

        void RunWeightsFiltering(FileType selectedFileType);
    }
}
