// Stand-in replacing DevExpress.Xpf.Core (DevExpress can't be had here): the tree walk the grid's hit tests use.
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace DevExpress.Xpf.Core
{
    /// <summary>
    /// Finds the elements around an element in the visual (or, for content elements, logical) tree.
    /// </summary>
    public static class LayoutHelper
    {
        /// <summary>
        /// Returns the element itself or its nearest ancestor of type T, or null when there is none.
        /// </summary>
        public static T FindParentObject<T>(DependencyObject element) where T : DependencyObject
        {
            while (element != null && !(element is T))
            {
                element = element is Visual || element is Visual3D
                    ? VisualTreeHelper.GetParent(element)
                    : LogicalTreeHelper.GetParent(element);
            }

            return (T)element;
        }
    }
}
