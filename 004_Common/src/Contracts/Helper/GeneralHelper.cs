namespace LANTENOR.IDBAnalyzer.Contracts.Helper
{
    public static class GeneralHelper
    {
        /// <summary>Name of the grid column menu's column chooser item.</summary>
        public const string VARIABLE_CHOOSER = "ItemColumnChooser";
        /// <summary>Name of the grid column menu's filter editor item.</summary>
        public const string SHOW_FILTER_EDITOR = "ItemFilterEditor";
    }
}
