/*
 * Builds the classification tree window. The constructor registers the window on App, loads the
 * data tables from the program folder and binds the tree to the children of a view built over the
 * roots with "XB". Child entries are filled in lazily on the first expand, from three XB tables
 * that the constructor's load has already filled.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Clc5.DataModel;
using Clc5.ViewModel;

namespace Clc5
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
            App.myWindow = this;
            DataBase.InitialData(AppDomain.CurrentDomain.BaseDirectory);
            tree.ItemsSource = new IsisView(DataBase.LoadRoots(), "XB").Children;
        }

        //展开条目时，以XB版XbZbDm、XbFfbDm、XbZlbDm中的下级条目替换占位子条目
        private void Tree_Expanded(object sender, RoutedEventArgs e)
        {
            IsisView entry = (IsisView)((TreeViewItem)e.OriginalSource).DataContext;
            // Returning here keeps an item that was already filled from being cleared and
            // refilled, which would also duplicate nothing but waste a full scan of the tables.
            if (!entry.HasDummyChild) return;
            entry.Children.Clear();
            foreach (List<DataEntity> table in new[] { DataBase.XbZbDm, DataBase.XbFfbDm, DataBase.XbZlbDm })
            {
                foreach (DataEntity dm in table)
                {
                    if (dm.ParentKey == entry.Id) entry.Children.Add(new IsisView(dm, entry));
                }
            }
        }
    }
}
