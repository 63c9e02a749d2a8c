/*
 * Shows the project as a folder and file tree. InitialTreeNode builds one root node per folder
 * with a child per file and marks analysed files with a trailing "*"; it then sets the open file's
 * icon and expands only the open folder. Selecting a file that is not the open one schedules
 * SwitchItemPro on the dispatcher, which opens it through MainWindow, records it in
 * App.FileProject and rebuilds the tree. Right-clicking a folder offers a delete that removes it
 * from App.FileProject's three parallel lists, refuses the open folder and shifts the open index.
 * Before a project loads, SetDefault shows a single "default" placeholder that selection ignores.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Input;

namespace OBDATEC
{
    /// <summary>
    /// ParameterBar.xaml 的交互逻辑
    /// </summary>
    public partial class ParameterBar : UserControlBase
    {
        /// <summary>
        /// Relative icon paths assigned to each node's Icon.
        /// </summary>
        private static readonly string FOLDER_ICON = "Images\\Folder.png";
        private static readonly string FILE_DOCUMETN = "Images\\fileD.png";
        private static readonly string FILE_OPENDOCUMENT = "Images\\fileDC.png";

        public ParameterBar()
        {
            InitializeComponent();
        }

        //控件高度
        public void SetHeight(float fHeight)
        {
            this.Height = fHeight;
        }

        //根据文件路径列表 初始化树列表
        public void InitialTreeNode(List<string> filedocumentpath, List<string[]> filepath, List<bool[]> AnalyseData)
        {
            // The three lists are parallel: folder i pairs with filepath[i] and AnalyseData[i],
            // and AnalyseData[i][j] flags file filepath[i][j], so their lengths must match.
            List<FileTreeNode> root = new List<FileTreeNode>();//文件夹数

            for (int i = 0; i < filedocumentpath.Count; i++)
            {
                FileTreeNode item = new FileTreeNode()
                {
                    DispayName = filedocumentpath[i],
                    Name = filedocumentpath[i],
                    Icon = FOLDER_ICON
                };
                for (int j = 0; j < filepath[i].Length; j++)
                {
                    // Name holds the full path, which selection compares with
                    // App.FileProject.OpenFile. DispayName holds only the file name.
                    FileTreeNode subitem = new FileTreeNode()
                    {
                        DispayName = filepath[i][j],
                        Name = filedocumentpath[i] + "\\" + filepath[i][j],
                        Icon = FILE_DOCUMETN
                    };
                    if (AnalyseData[i][j] == true)
                    {
                        subitem.DispayName = subitem.DispayName + "*";
                    }
                    item.Children.Add(subitem);
                }
                root.Add(item);
            }
            // Nulling the source first forces the tree to regenerate its items from the new list.
            FileTree.ItemsSource = null;//文件目录树 数据置空
            FileTree.ItemsSource = root;//文件目录树 赋值
            UpdateFileIcon();//在文件目录树上显示文件类型
            ExpandOpenNode();//展开根目录下的文件 重写文件目录树
        }

        private void UserControl_Load(object sender, RoutedEventArgs e)
        {
            SetDefault();//设置目录在打开文件之前的显示界面

            // A file given at startup is opened once through the main window; clearing the flag
            // makes later loads build the tree normally.
            if (App.IsArgsOpenFile)
            {
                App.IsArgsOpenFile = false;
                (Application.Current.MainWindow as MainWindow).OpenFileByClickDocument();
            }
            else
                InitialTreeNode(App.FileProject.FileDocumentPath, App.FileProject.FilePath, App.FileProject.IsFileAnalyse);
        }

        //设置目录在打开文件之前的显示界面
        private void SetDefault()
        {
            List<FileTreeNode> items = new List<FileTreeNode>();
            FileTreeNode defaultItem = new FileTreeNode() { Name = "default", Icon = FOLDER_ICON };
            items.Add(defaultItem);

            FileTree.ItemsSource = null;
            FileTree.ItemsSource = items;
        }

        //展开根目录下的文件
        private void ExpandOpenNode()
        {
            for (int i = 0; i < FileTree.Items.Count; i++)
            {
                // ContainerFromIndex returns null for items whose container has not been generated
                // yet; such items are skipped.
                TreeViewItem tv = FileTree.ItemContainerGenerator.ContainerFromIndex(i) as TreeViewItem;
                if (null != tv)
                {
                    if (tv.HasItems)
                    {
                        // FileOpenDocumentIndex counts from 1, so tree item i matches when i + 1
                        // equals it. With 0, every folder collapses.
                        if (i + 1 == App.FileProject.FileOpenDocumentIndex)
                        {
                            tv.IsExpanded = true;
                        }
                        else
                        {
                            tv.IsExpanded = false;
                        }
                    }
                }
            }
        }

        //根据打开的文件 更新文件图标
        private void UpdateFileIcon()
        {
            // 0 means no folder is open, so the icons set at node creation are left as they are.
            if (App.FileProject.FileOpenDocumentIndex == 0)
            {
                return;
            }

            int number = 0;
            foreach (FileTreeNode node in FileTree.ItemsSource)
            {
                // Example: with FileOpenDocumentIndex 2 and FileOpenIndex 3, the third file of the
                // second folder gets the open icon and every other file gets the plain one.
                if ((number == App.FileProject.FileOpenDocumentIndex - 1) && node != null)
                {
                    for (int i = 0; i < node.Children.Count; i++)
                    {
                        if (i == App.FileProject.FileOpenIndex - 1)
                        {
                            node.Children[i].Icon = FILE_OPENDOCUMENT;
                        }
                        else
                        {
                            node.Children[i].Icon = FILE_DOCUMETN;
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < node.Children.Count; i++)
                    {
                        node.Children[i].Icon = FILE_DOCUMETN;
                    }
                }
                number++;
            }
        }

        public delegate bool SwitchFileHandler(string strItemPro);

        private void TreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            FileTreeNode item = e.NewValue as FileTreeNode;
            // The placeholder from SetDefault is ignored.
            if (item != null && item.Name == "default")
                return;
            // Only nodes without children are treated as files to open.
            if (item != null && item.Children.Count == 0)
            {
                MainWindow main = Application.Current.MainWindow as MainWindow;

                // BeginInvoke queues the switch on the dispatcher, so the file opens after this
                // selection handler has returned.
                if (String.Compare(App.FileProject.OpenFile, item.Name) != 0)//判断选择的文件和已选择的文件相同
                    FileTree.Dispatcher.BeginInvoke(new SwitchFileHandler(SwitchItemPro), item.Name);
            }
        }

        public bool SwitchItemPro(string strItemPro)
        {
            MainWindow main = Application.Current.MainWindow as MainWindow;
            main.UpdateStatusInfo("正在打开工程文件", 0);
            // The status text is set before the existence check, so it is already shown when a
            // missing file is reported.
            if (!File.Exists(strItemPro))
            {
                myMessageBox.Show("当前文件路径发生变更，打开失败！");
                return false;
            }
            if (main.OpenFile(strItemPro) == true)
            {
                // On success the open path is recorded, UpdateOpenIndex refreshes the indexes, and
                // the tree is rebuilt so icons and expansion follow the new file.
                App.FileProject.strCurPath = strItemPro;
                main.UpdateStatusInfo("打开工程文件完毕", 0);//手动选择的文件打开
                App.FileProject.OpenFile = strItemPro;
                App.FileProject.UpdateOpenIndex();
                InitialTreeNode(App.FileProject.FileDocumentPath, App.FileProject.FilePath, App.FileProject.IsFileAnalyse);
                return true;
            }
            return false;
        }

        //点击TreeViewItem弹出右键菜单
        private void TreeView_MouseRightButtonDown(Object sender, MouseButtonEventArgs e)
        {
            // Walks up from the clicked element to its enclosing TreeViewItem; the result is null
            // when the click was not on an item.
            TreeViewItem tv = VisualUpwardSeach<TreeViewItem>(e.OriginalSource as DependencyObject) as TreeViewItem;
            if (null != tv)
            {
                tv.ContextMenu = GetItemRightContextMenu();//右键菜单的选项名称
                tv.Focus();//焦点
                e.Handled = false;
            }
            else
            {
                return;
            }
            // The menu is visible only on items with children (folders); file items get a hidden
            // menu.
            if (tv.HasItems)
            {
                tv.ContextMenu.Visibility = Visibility.Visible;
            }
            else
            {
                tv.ContextMenu.Visibility = Visibility.Hidden;
            }
        }

        DependencyObject VisualUpwardSeach<T>(DependencyObject source)
        {
            // GetType must equal T exactly, so a subclass of T is not matched.
            while (source != null && source.GetType() != typeof(T))
                source = VisualTreeHelper.GetParent(source);

            return source;
        }

        //创建右键菜单
        private ContextMenu GetItemRightContextMenu()
        {
            ContextMenu itemContextMenu = new ContextMenu();

            MenuItem menuItem = new MenuItem();
            menuItem.Header = "删除";
            menuItem.Click += new RoutedEventHandler(OK_Click);
            itemContextMenu.Items.Add(menuItem);

            MenuItem menuCancel = new MenuItem();
            menuCancel.Header = "取消";
            menuCancel.Click += new RoutedEventHandler(CanCel_Click);
            itemContextMenu.Items.Add(menuCancel);

            return itemContextMenu;
        }

        //右键菜单删除
        private void OK_Click(object sender, RoutedEventArgs e)
        {
            MenuItem menu = e.OriginalSource as MenuItem;
            ContextMenu c = (menu.Parent as ContextMenu);
            TreeViewItem tvi = c.PlacementTarget as TreeViewItem;
            FileTreeNode item = tvi.Header as FileTreeNode;//要删除的文件夹item
            // The folder is found by its display text in FileDocumentPath, then made 1-based to
            // compare with FileOpenDocumentIndex. Example: deleting folder 1 while folder 3 is
            // open lowers the open index to 2, which is still the same folder.
            int deleteIndex = 0;//要删除的文件夹下标加1
            for (; deleteIndex < App.FileProject.FileDocumentPath.Count; deleteIndex++)
            {
                if (item.DispayName == App.FileProject.FileDocumentPath[deleteIndex])
                {
                    break;
                }
            }
            deleteIndex++;

            if (deleteIndex < App.FileProject.FileOpenDocumentIndex)//如果删除的文件夹在打开的文件夹前面
            {
                App.FileProject.FileOpenDocumentIndex--;//文件指针指向当前要打开的文件夹 继续打开
            }
            else if (deleteIndex == App.FileProject.FileOpenDocumentIndex)//如果删除的文件夹是当前打开的文件夹
            {
                myMessageBox.Show("已打开文件所在文件夹不能被删除！");
                return;
            }
            // All three parallel lists are trimmed at the same position so they stay aligned.
            App.FileProject.FileDocumentPath.RemoveAt(deleteIndex - 1);//根据下标 删除文件夹
            App.FileProject.FilePath.RemoveAt(deleteIndex - 1);//根据下标 删除文件名
            App.FileProject.IsFileAnalyse.RemoveAt(deleteIndex - 1);
            //根据文件路径列表 重新初始化树列表
            InitialTreeNode(App.FileProject.FileDocumentPath, App.FileProject.FilePath, App.FileProject.IsFileAnalyse);
        }

        private void CanCel_Click(object sender, RoutedEventArgs e)
        {

        }
    }
}
