// Stand-in replacing DevExpress.Xpf.Grid.GridColumn (DevExpress can't be had here): a grid column shown
// as a WPF DataGridTextColumn bound to the row's FieldName property.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using DevExpress.Utils;

namespace DevExpress.Xpf.Grid
{
    /// <summary>
    /// A column of a GridControl, headed by Header (else FieldName). Its cells can be edited only when AllowEditing is True.
    /// </summary>
    public class GridColumn : FrameworkContentElement
    {
        public static readonly DependencyProperty FieldNameProperty = DependencyProperty.Register(
            "FieldName", typeof(string), typeof(GridColumn), new PropertyMetadata(null, OnFieldNameChanged));

        public static readonly DependencyProperty HeaderProperty = DependencyProperty.Register(
            "Header", typeof(object), typeof(GridColumn), new PropertyMetadata(null, OnColumnPropertyChanged));

        public static readonly DependencyProperty AllowEditingProperty = DependencyProperty.Register(
            "AllowEditing", typeof(DefaultBoolean), typeof(GridColumn), new PropertyMetadata(DefaultBoolean.Default, OnColumnPropertyChanged));

        private readonly ContentPresenter headerPresenter = new ContentPresenter();

        public GridColumn()
        {
            FilterBox = new TextBox { Visibility = Visibility.Collapsed };
            FilterBox.TextChanged += (sender, e) => Grid?.FilterBoxChanged();

            var header = new StackPanel();
            header.Children.Add(headerPresenter);
            header.Children.Add(FilterBox);
            DataGridColumn = new DataGridTextColumn { Header = header, IsReadOnly = true };
        }

        public string FieldName
        {
            get { return (string)GetValue(FieldNameProperty); }
            set { SetValue(FieldNameProperty, value); }
        }

        public object Header
        {
            get { return GetValue(HeaderProperty); }
            set { SetValue(HeaderProperty, value); }
        }

        public DefaultBoolean AllowEditing
        {
            get { return (DefaultBoolean)GetValue(AllowEditingProperty); }
            set { SetValue(AllowEditingProperty, value); }
        }

        internal GridControl Grid { get; set; }

        /// <summary>
        /// The DataGrid column that shows this column.
        /// </summary>
        internal DataGridTextColumn DataGridColumn { get; }

        /// <summary>
        /// The column's box in the auto filter row (under the header).
        /// </summary>
        internal TextBox FilterBox { get; }

        internal void ShowFilterBox(bool show, bool enabled)
        {
            FilterBox.Visibility = show ? Visibility.Visible : Visibility.Collapsed;
            FilterBox.IsEnabled = enabled;
        }

        private static void OnFieldNameChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var column = (GridColumn)d;
            column.DataGridColumn.Binding = new Binding(column.FieldName) { NotifyOnSourceUpdated = true };
            column.DataGridColumn.SortMemberPath = column.FieldName;
            column.Grid?.FilterBoxChanged();
            OnColumnPropertyChanged(d, e);
        }

        private static void OnColumnPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var column = (GridColumn)d;

            column.headerPresenter.Content = column.Header ?? column.FieldName;
            column.DataGridColumn.IsReadOnly = column.AllowEditing != DefaultBoolean.True;
        }
    }
}
