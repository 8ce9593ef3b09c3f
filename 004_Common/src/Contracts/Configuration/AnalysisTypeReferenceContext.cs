/*
 * Builds one shared lookup of analysis types from the configuration grid, grouping consecutive
 * rows with the same first-column value into one collection per value. The single instance is
 * created by the first GetInstance call, which reads ConfigurationManager's analysis-type
 * configuration once; later callers share the same dictionary through AnalysisReference.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using LANTENOR.IDBAnalyzer.Contracts.Configuration;
using LANTENOR.IDBAnalyzer.Contracts.Model.StudyContext;

namespace Contracts.Configuration
{
    public class AnalysisTypeReferenceContext
    {
        private static AnalysisTypeReferenceContext instance;
        private ObservableCollection<AnalysisType> analysisTypeInfo;

        /// <summary>
        /// The key is a group's first-column text; the value holds that group's rows as
        /// AnalysisType objects.
        /// </summary>
        Dictionary<string, ObservableCollection<AnalysisType>> analytesRef =
            new Dictionary<string, ObservableCollection<AnalysisType>>();

        private AnalysisTypeReferenceContext()
        {
            // Without an analysis-type configuration the dictionary stays empty.
            if (ConfigurationManager.Instance.AnalysisTypeConfiguration != null)
            {
                string[,] analysisTypes = ConfigurationManager.Instance.AnalysisTypeConfiguration.GetAnalysisTypes();

                if (analysisTypeInfo == null)
                {
                    analysisTypeInfo = new ObservableCollection<AnalysisType>();
                    string oldStudy = "";
                    // The loop runs one step past the last row so the final group is stored.
                    // Example: first-column values A, A, B give A→rows 0–1 at i=2 and B→row 2 at
                    // i=3.
                    for (int i = 0; i <= analysisTypes.GetLength(0); i++)
                    {
                        //filled all the catagory of analytes
                        if (i < analysisTypes.GetLength(0))
                        {
                            oldStudy = analysisTypes[i, 0].Trim();
                        }
                        else
                        {
                            analytesRef.Add(analysisTypes[i - 1, 0], analysisTypeInfo);
                            break;
                        }

                        if (i != 0)
                        {
                            if (analysisTypes[i - 1, 0] != oldStudy)
                            {
                                // A category that reappears after another one makes this Add
                                // throw, since its key is already present.
                                analytesRef.Add(analysisTypes[i - 1, 0], analysisTypeInfo);
                                analysisTypeInfo = null;
                                // A fresh collection keeps the stored group from receiving the
                                // next group's rows.
                                analysisTypeInfo = new ObservableCollection<AnalysisType>();
                            }
                        }

                        if (i < analysisTypes.GetLength(0))
                        {
                            if (analysisTypes[i, 0] == oldStudy)
                            {
                                // This reads columns 0 to 20, so each row needs at least 21
                                // columns.
                                analysisTypeInfo.Add(new AnalysisType(analysisTypes[i, 0], analysisTypes[i, 1],
                                    analysisTypes[i, 2],
                                    analysisTypes[i, 3], analysisTypes[i, 4], analysisTypes[i, 5], analysisTypes[i, 6],
                                    analysisTypes[i, 7], analysisTypes[i, 8],
                                    analysisTypes[i, 9], analysisTypes[i, 10], analysisTypes[i, 11], analysisTypes[i, 12],
                                    analysisTypes[i, 13], analysisTypes[i, 14],
                                    analysisTypes[i, 15], analysisTypes[i, 16], analysisTypes[i, 17], analysisTypes[i, 18],
                                    analysisTypes[i, 19], analysisTypes[i, 20]));
                                continue;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Method to return instance of class.
        /// </summary>
        public static AnalysisTypeReferenceContext GetInstance()
        {
            if (instance == null)
            {
                instance = new AnalysisTypeReferenceContext();
            }

            return instance;
        }

        public Dictionary<string, ObservableCollection<AnalysisType>> AnalysisReference
        {
            // This exposes the live dictionary, so a change by one caller is seen by every other
            // user of the instance.
            get { return analytesRef; }
        }
    }
}
