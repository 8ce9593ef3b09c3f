// Stand-in replacing DevExpress.Xpf.Bars (DevExpress can't be had here): the menu customizations that a
// grid's ShowGridMenu handler adds, applied in order to the items of the menu that is opening.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Controls;

namespace DevExpress.Xpf.Bars
{
    /// <summary>
    /// A change to the items of a menu.
    /// </summary>
    public interface IBarManagerAction
    {
        void Execute(IList<BarButtonItem> items);
    }

    /// <summary>
    /// The changes to apply to a menu, in order.
    /// </summary>
    public class BarManagerActionCollection : Collection<IBarManagerAction>
    {
    }

    /// <summary>
    /// Removes the menu items named ItemName.
    /// </summary>
    public class RemoveBarItemAndLinkAction : IBarManagerAction
    {
        public string ItemName { get; set; }

        public void Execute(IList<BarButtonItem> items)
        {
            for (int i = items.Count - 1; i >= 0; i--)
            {
                if (items[i].Name == ItemName)
                {
                    items.RemoveAt(i);
                }
            }
        }
    }

    /// <summary>
    /// A menu item showing Content; raises ItemClick when it is clicked. Added to a menu, it appends itself.
    /// </summary>
    public class BarButtonItem : IBarManagerAction
    {
        public string Name { get; set; }

        public object Content { get; set; }

        public event ItemClickEventHandler ItemClick;

        public void Execute(IList<BarButtonItem> items)
        {
            items.Add(this);
        }

        internal MenuItem CreateMenuItem()
        {
            var menuItem = new MenuItem { Header = Content };
            menuItem.Click += (sender, e) => ItemClick?.Invoke(this, new ItemClickEventArgs());
            return menuItem;
        }
    }

    public delegate void ItemClickEventHandler(object sender, ItemClickEventArgs e);

    public class ItemClickEventArgs : EventArgs
    {
    }
}
