/*
 * Answers queries against the study list node of the study XML, turning each kind of child element
 * into a two-dimensional string array. Each query gives one row per element and a fixed column
 * order. Lookups walk down a hierarchy by id: the study, then a survey under its surveys element,
 * then a population under its populations element, and finally a named child of the population
 * holding file types or rules. The private find helpers do that walk with XPath. Each public
 * getter copies attributes by name into its columns, so every attribute it reads must be present
 * on every element.
 */
using System.Xml;

namespace LANTENOR.IDBAnalyzer.Contracts.Configuration
{
	public class StudiesConfiguration
	{
		private XmlNode _StudyList;

		public StudiesConfiguration(XmlNode configData)
		{
			_StudyList = configData;
		}

		#region PublicGetMethods

		/// <summary>
		/// Columns are id, code, name and levels; callers parse levels with bool.Parse, so it must
		/// read true or false. An empty list gives a zero-row array, since ChildNodes is an empty
		/// list rather than null.
		/// </summary>
		public string[,] GetStudies()
		{
			if (_StudyList.ChildNodes != null)
			{
				int length = _StudyList.ChildNodes.Count;
				string[,] Data = new string[length, 4];

				for (int i = 0; i < length; i++)
				{
					Data[i, 0] = _StudyList.ChildNodes[i].Attributes["id"].Value.ToString();
					Data[i, 1] = _StudyList.ChildNodes[i].Attributes["code"].Value.ToString();
					Data[i, 2] = _StudyList.ChildNodes[i].Attributes["name"].Value.ToString();
					Data[i, 3] = _StudyList.ChildNodes[i].Attributes["levels"].Value.ToString();
				}

				return Data;
			}
			return null;
		}

		/// <summary>
		/// Scans studies in document order and returns the variable types of the first one whose
		/// default attribute parses as true, or null when none does. Every study visited before
		/// that one needs a default attribute holding true or false, or bool.Parse throws.
		/// </summary>
		public string[,] GetDefaultVariableTypes()
		{
			if (_StudyList.ChildNodes != null)
			{
				int StudyNodeCount = _StudyList.ChildNodes.Count;

				for (int i = 0; i < StudyNodeCount; i++)
				{
					if (bool.Parse(_StudyList.ChildNodes[i].Attributes["default"].Value.ToString()))
					{
						return GetVariableTypes(_StudyList.ChildNodes[i].Attributes["id"].Value.ToString());
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Returns rows of id, code, name and type for the variables of the given study. An unknown
		/// StudyID makes FindStudy return null, and this call then throws.
		/// </summary>
		public string[,] GetVariableTypes(string StudyID)
		{
            XmlNode studyNode = FindStudy(StudyID);

            if (studyNode.ChildNodes != null)
			{
                // The variables come from the study's first child node whatever its name, so that
                // element must come first inside each study.
                XmlNode variableNode = studyNode.FirstChild;
                
                int length = variableNode.ChildNodes.Count;

				string[,] Data = new string[length, 4];
				for (int i = 0; i < length; i++)
				{
                    Data[i, 0] = variableNode.ChildNodes[i].Attributes["id"].Value.ToString();
                    Data[i, 1] = variableNode.ChildNodes[i].Attributes["code"].Value.ToString();
                    Data[i, 2] = variableNode.ChildNodes[i].Attributes["name"].Value.ToString();
                    Data[i, 3] = variableNode.ChildNodes[i].Attributes["type"].Value.ToString();
				}

				return Data;
			}
			return null;
		}

		/// <summary>
		/// Returns rows of cut point text and id, in that order, the reverse of the id-first layout
		/// of the other getters. Returns null when the study has no cutpoints child; an unknown
		/// StudyID throws.
		/// </summary>
		public string[,] GetCutPointSets(string StudyID)
		{
			XmlNode study = FindStudy(StudyID);

			if (study.ChildNodes != null)
			{
				XmlNode pointset = study.SelectSingleNode("cutpoints");

				if (pointset != null)
				{
					int pointsetLength = pointset.ChildNodes.Count;
					string[,] Data = new string[pointsetLength, 2];

					for (int pointIndex = 0; pointIndex < pointsetLength; pointIndex++)
					{
						Data[pointIndex, 0] = pointset.ChildNodes[pointIndex].InnerText;
						Data[pointIndex, 1] = pointset.ChildNodes[pointIndex].Attributes["id"].Value;
					}
					return Data;
				}
			}

			return null;
		}

		/// <summary>
		/// Returns rows of id, code, name, match and pso for each child of the study's surveys
		/// element. A study without that element makes the call throw.
		/// </summary>
		public string[,] GetSurveys(string StudyID)
		{
			XmlNode study = FindStudy(StudyID).SelectSingleNode("surveys");

			if (study.ChildNodes != null)
			{
				int length = study.ChildNodes.Count;
				string[,] Data = new string[length, 5];

				for (int i = 0; i < length; i++)
				{
                    Data[i, 0] = study.ChildNodes[i].Attributes["id"].Value.ToString();
                    Data[i, 1] = study.ChildNodes[i].Attributes["code"].Value.ToString();
					Data[i, 2] = study.ChildNodes[i].Attributes["name"].Value.ToString();
                    Data[i, 3] = study.ChildNodes[i].Attributes["match"].Value.ToString();
                    Data[i, 4] = study.ChildNodes[i].Attributes["pso"].Value.ToString();
				}

				return Data;
			}
			return null;
		}

		/// <summary>
		/// Returns id and name for each population of the survey found under the study. A null node
		/// at any step, such as from an unknown SurveyID, makes the call throw.
		/// </summary>
		public string[,] GetPopulations(string StudyID, string SurveyID)
		{
			XmlNode study = FindStudy(StudyID);
			XmlNode survey = FindSurvey(study, SurveyID);

			XmlNode populationNode = survey.SelectSingleNode("populations");

			if (populationNode.ChildNodes != null)
			{
				int length = populationNode.ChildNodes.Count;
				string[,] Data = new string[length, 2];

				for (int i = 0; i < length; i++)
				{
					Data[i, 0] = populationNode.ChildNodes[i].Attributes["id"].Value.ToString();
					Data[i, 1] = populationNode.ChildNodes[i].Attributes["name"].Value.ToString();
				}

				return Data;
			}
			return null;
		}

        /// <summary>
        /// Returns ten columns per file type: eight attributes in columns 0 to 7, the element text
        /// in column 8, and the optional flag in column 9.
        /// </summary>
        public string[,] GetFileTypes(string StudyID, string SurveyID, string PopID)
        {
            XmlNode study = FindStudy(StudyID);
            XmlNode survey = FindSurvey(study, SurveyID);
            XmlNode pop = FindPopulation(survey, PopID);

            XmlNode fileTypes = pop.SelectSingleNode("filetypes");

            if (fileTypes.ChildNodes != null)
           {
                int length = fileTypes.ChildNodes.Count;
                string[,] data =new string[length,10];

                for (int i = 0; i < length; i++)
                {
                    int AttrCount = fileTypes.ChildNodes[i].Attributes.Count;

                    data[i,0] = fileTypes.ChildNodes[i].Attributes["id"].Value.ToString();
                    data[i,1] = fileTypes.ChildNodes[i].Attributes["code"].Value.ToString();
                    data[i,2] = fileTypes.ChildNodes[i].Attributes["name"].Value.ToString();
                    data[i,3] = fileTypes.ChildNodes[i].Attributes["nameid1"].Value.ToString();
                    data[i,4] = fileTypes.ChildNodes[i].Attributes["nameid2"].Value.ToString();
                    data[i,5] = fileTypes.ChildNodes[i].Attributes["nameid3"].Value.ToString();
                    data[i,6] = fileTypes.ChildNodes[i].Attributes["mname"].Value.ToString();
                    data[i,7] = fileTypes.ChildNodes[i].Attributes["flex"].Value.ToString();
                    data[i,8] = fileTypes.ChildNodes[i].InnerText;
                   
                    // The flag is read only when the element has exactly nine attributes, the
                    // eight read above plus flag. For example, an element carrying just id, code,
                    // name, nameid1, nameid2, nameid3, mname and flex gives AttrCount 8, so
                    // data[i,9] stays null.
                    if (AttrCount == 9) // If there is flag attribute 
                    {
                        data[i,9] = fileTypes.ChildNodes[i].Attributes["flag"].Value.ToString();
                    }
                }

                return data;
            }
            return null;
        }

        /// <summary>
        /// Returns id, parent, child, start and end for each rule under the population's
        /// combinerules element.
        /// </summary>
        public string[,] GetCombineRules(string StudyID, string SurveyID, string PopID)
        {
            XmlNode study = FindStudy(StudyID);
            XmlNode survey = FindSurvey(study, SurveyID);
            XmlNode pop = FindPopulation(survey, PopID);
            XmlNode combineRules = FindCombineRules(pop);

            if (combineRules.ChildNodes != null)
            {
                int length = combineRules.ChildNodes.Count;
                string[,] Data = new string[length, 5];

                for (int i = 0; i < length; i++)
                {
                    Data[i, 0] = combineRules.ChildNodes[i].Attributes["id"].Value.ToString();
                    Data[i, 1] = combineRules.ChildNodes[i].Attributes["parent"].Value.ToString();
                    Data[i, 2] = combineRules.ChildNodes[i].Attributes["child"].Value.ToString();
                    Data[i, 3] = combineRules.ChildNodes[i].Attributes["start"].Value.ToString();
                    Data[i, 4] = combineRules.ChildNodes[i].Attributes["end"].Value.ToString();

                }
                return Data;
            }
            return null;
        }

        /// <summary>
        /// Reads the population's matchrules element; the columns are id, MatchType, MatchStatus,
        /// ParentMatch, ChildMatch and ParentFileId.
        /// </summary>
        public string[,] GetAttributeMergeRules(string StudyID, string SurveyID, string PopID)
        {
            XmlNode study = FindStudy(StudyID);
            XmlNode survey = FindSurvey(study, SurveyID);
            XmlNode pop = FindPopulation(survey, PopID);
            XmlNode matchRules = FindMatchRules(pop);


            if (matchRules.ChildNodes != null)
            {
                int length = matchRules.ChildNodes.Count;
                string[,] Data = new string[length, 6];

                for (int i = 0; i < length; i++)
                {
                    Data[i, 0] = matchRules.ChildNodes[i].Attributes["id"].Value.ToString();
                    Data[i, 1] = matchRules.ChildNodes[i].Attributes["MatchType"].Value.ToString();
                    Data[i, 2] = matchRules.ChildNodes[i].Attributes["MatchStatus"].Value.ToString();
                    Data[i, 3] = matchRules.ChildNodes[i].Attributes["ParentMatch"].Value.ToString();
                    Data[i, 4] = matchRules.ChildNodes[i].Attributes["ChildMatch"].Value.ToString();
                    Data[i, 5] = matchRules.ChildNodes[i].Attributes["ParentFileId"].Value.ToString();
                }
                return Data;
            }
            return null;
        }

        /// <summary>
        /// Reads the population's mergerules element into nine columns, from id through
        /// MapSVYPrefix, in the order of the assignments below.
        /// </summary>
        public string[,] GetParentChildMergeRules(string StudyID, string SurveyID, string PopID)
        {
            XmlNode study = FindStudy(StudyID);
            XmlNode survey = FindSurvey(study, SurveyID);
            XmlNode pop = FindPopulation(survey, PopID);
            XmlNode mergeRules = FindMergeRules(pop);


            if (mergeRules.ChildNodes != null)
            {
                int length = mergeRules.ChildNodes.Count;
                string[,] Data = new string[length, 9];

                for (int i = 0; i < length; i++)
                {
                    Data[i, 0] = mergeRules.ChildNodes[i].Attributes["id"].Value.ToString();
                    Data[i, 1] = mergeRules.ChildNodes[i].Attributes["MergeType"].Value.ToString();
                    Data[i, 2] = mergeRules.ChildNodes[i].Attributes["MSComputeDWithinP"].Value.ToString();
                    Data[i, 3] = mergeRules.ChildNodes[i].Attributes["MatchStatus"].Value.ToString();
                    Data[i, 4] = mergeRules.ChildNodes[i].Attributes["MergeStatus"].Value.ToString();
                    Data[i, 5] = mergeRules.ChildNodes[i].Attributes["ParentMatch"].Value.ToString();
                    Data[i, 6] = mergeRules.ChildNodes[i].Attributes["ChildMatch"].Value.ToString();
                    Data[i, 7] = mergeRules.ChildNodes[i].Attributes["MapSVYCode"].Value.ToString();
                    Data[i, 8] = mergeRules.ChildNodes[i].Attributes["MapSVYPrefix"].Value.ToString();
                }
                return Data;
            }
            return null;
        }

        #region Private find functions

        /// <summary>
        /// Each finder builds a relative XPath and returns the first matching child, or null when
        /// none matches. With duplicate ids only the first in document order is ever found, and id
        /// matching is exact and case-sensitive.
        /// </summary>
        private XmlNode FindStudy(string StudyID)
		{
			XmlNode study = _StudyList.SelectSingleNode("study[@id='" + StudyID + "']");
			return study;
		}

		private XmlNode FindSurvey(XmlNode study, string SurveyID)
		{
			// Surveys are looked up under the study's surveys wrapper element, not directly under
			// the study.
			XmlNode survey = study.SelectSingleNode("surveys/survey[@id='" + SurveyID + "']");
			return survey;
		}

		private XmlNode FindPopulation(XmlNode survey, string PopID)
		{
			XmlNode population = survey.SelectSingleNode("populations/population[@id='" + PopID + "']");
			return population;
		}

        /// <summary>
        /// These three return null when the population lacks the named element, and the rule
        /// getters then throw on that null.
        /// </summary>
        private XmlNode FindCombineRules(XmlNode pop)
        {
            XmlNode combineRule = pop.SelectSingleNode("combinerules");
            return combineRule;
        }

        private XmlNode FindMatchRules(XmlNode pop)
        {
            XmlNode matchRule = pop.SelectSingleNode("matchrules");
            return matchRule;
        }

        private XmlNode FindMergeRules(XmlNode pop)
        {
            XmlNode mergeRule = pop.SelectSingleNode("mergerules");
            return mergeRule;
        }

        #endregion
        #endregion
    }
}
