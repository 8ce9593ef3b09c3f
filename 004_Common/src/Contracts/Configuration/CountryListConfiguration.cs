/*
 * Wraps the country list node of the study XML and flattens its children into a table.
 */
using System.Xml;


namespace LANTENOR.IDBAnalyzer.Contracts.Configuration
{
	public class CountryListConfiguration
	{
		private XmlNode _CountryList;

		public CountryListConfiguration(XmlNode configData)
		{
			_CountryList = configData;
		}

		#region PublicGetMethods

		/// <summary>
		/// Returns one row per child node: the id attribute, the ISO attribute, then the element
		/// text. A child lacking either attribute makes the call throw, and no children give a
		/// zero-row array.
		/// </summary>
		public string[,] GetCountries()
		{
			if (_CountryList.ChildNodes != null)
			{
				int length = _CountryList.ChildNodes.Count;
				string[,] Data = new string[length, 3];

				for (int i = 0; i < length; i++)
				{
					Data[i, 0] = _CountryList.ChildNodes[i].Attributes["id"].Value.ToString();
					Data[i, 1] = _CountryList.ChildNodes[i].Attributes["ISO"].Value.ToString();
					Data[i, 2] = _CountryList.ChildNodes[i].InnerText;
				}

				return Data;
			}
			return null;
		}


		#endregion

	}
}
