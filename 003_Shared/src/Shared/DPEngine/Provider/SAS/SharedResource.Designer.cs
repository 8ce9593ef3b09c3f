namespace LANTENOR.IDBAnalyzer.Shared.DPEngine.Provider.SAS
{
    /// <summary>
    /// The texts of SharedResource.resx (as the resource designer writes them, but public).
    /// </summary>
    public class SharedResource
    {
        private static global::System.Resources.ResourceManager resourceMan;

        public static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    resourceMan = new global::System.Resources.ResourceManager("LANTENOR.IDBAnalyzer.Shared.DPEngine.Provider.SAS.SharedResource", typeof(SharedResource).Assembly);
                }
                return resourceMan;
            }
        }

        public static global::System.Globalization.CultureInfo Culture { get; set; }

        /// <summary>Script header line; {0} = version number.</summary>
        public static string Projekt_Generated
        {
            get { return ResourceManager.GetString("Projekt_Generated", Culture); }
        }

        /// <summary>Script header line; {0} = date, {1} = time.</summary>
        public static string Date_Generated
        {
            get { return ResourceManager.GetString("Date_Generated", Culture); }
        }
    }
}
