namespace LANTENOR.IDBAnalyzer.AnalysisModule.Controls
{
  using System.ComponentModel;
  using System.Windows.Controls;

  /// <summary>

  /// Interaction logic for ucAnalysisParameters.xaml

  /// </summary>
  public partial class ucAnalysisParameters : UserControl
  {
    /// <summary>

    /// Initializes a new instance of the

    /// <see cref="Controls.ucAnalysisParameters">ucAnalysisParameters</see>

    /// class.

    /// </summary>
    public ucAnalysisParameters()
    {
      this.InitializeComponent();
      // Sorts only the displayed items by TypeDescription, ascending; the source collection keeps
      // its order.
      SortDescription sd = new SortDescription("TypeDescription", ListSortDirection.Ascending);
      // Must follow InitializeComponent, which creates cBox.
      cBox.Items.SortDescriptions.Add(sd);
    }
  }
}
