/*
 * Small WPF helpers: a folder picker that falls back to the current folder, and two walks up the
 * logical or visual tree to the nearest ancestor of a requested type.
 */
using System.Windows;
using System.Windows.Media;

namespace LANTENOR.IDBAnalyzer.Contracts.Helper
{
    public static class CtrlUtility
    {
        /// <summary>
        /// Lets the user choose a folder; returns the current folder when the dialog is cancelled.
        /// </summary>
        public static string GetFolder(string currentFolder, string description)
        {
            // The using block disposes the WinForms dialog once a choice is made.
            using (System.Windows.Forms.FolderBrowserDialog dialog = new System.Windows.Forms.FolderBrowserDialog())
            {
                dialog.Description = description;
                // A null current folder is replaced by an empty string before it is given to the
                // dialog.
                dialog.SelectedPath = currentFolder ?? string.Empty;
                if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    return dialog.SelectedPath;
                }
            }
            // Reached on cancel; currentFolder comes back unchanged and may be null.
            return currentFolder;
        }

        public static T FindLogicalParent<T>(DependencyObject child) where T : DependencyObject
        {
            // The walk starts at the parent, so child itself is never returned even when it is a
            // T. A null child, or no T ancestor, gives null.
            DependencyObject parent = child == null ? null : LogicalTreeHelper.GetParent(child);
            while (parent != null && !(parent is T))
            {
                parent = LogicalTreeHelper.GetParent(parent);
            }
            return parent as T;
        }

        public static T FindVisualParent<T>(DependencyObject child) where T : DependencyObject
        {
            // Same walk as FindLogicalParent, but over the visual tree.
            DependencyObject parent = child == null ? null : VisualTreeHelper.GetParent(child);
            while (parent != null && !(parent is T))
            {
                parent = VisualTreeHelper.GetParent(parent);
            }
            return parent as T;
        }
    }
}
