// Stand-in replacing DevExpress.Utils.DefaultBoolean (DevExpress can't be had here).
namespace DevExpress.Utils
{
    /// <summary>
    /// A three-state boolean: True, False, or Default (the setting is left to the owner).
    /// </summary>
    public enum DefaultBoolean
    {
        True,
        False,
        Default
    }
}
