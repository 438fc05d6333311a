/*
 * Builds tree-view nodes from flat DataEntity records, which are linked by Key and ParentKey. The
 * list constructors walk the whole record list recursively and build every descendant at once. The
 * single-record constructor builds one node and, when its SubXwl or SubZlb count is positive, adds
 * the shared DummyChild placeholder so its children can be filled in later. Title, IsExpanded and
 * ForegroundBrush raise PropertyChanged for binding, and setting IsExpanded to true climbs the
 * _parent chain to the root.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows.Controls;
using System.ComponentModel;
using System.Windows.Media;
using System.Windows;
namespace Clc5.ViewModel
{
    [Serializable]
    public class IsisView :INotifyPropertyChanged
    {
        /// <summary>
        /// One placeholder instance shared by every node; HasDummyChild tests for it by reference.
        /// </summary>
        static readonly IsisView DummyChild = new IsisView();

        private IsisView _parent;
        #region 固有属性
        private string zs;
        private string title;
        private bool _isExpanded;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged with the given name; only Title, IsExpanded and ForegroundBrush
        /// call it, so the other setters change their values without notifying bindings.
        /// </summary>
        private void NotifyPropertyChanged(String info)
        {
            if (this.PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }
        #endregion
        #region 数据属性
        /// <summary>
        /// These setters are write-only; only code in this class can read the stored fields.
        /// </summary>
        private string type;
        public string myType { set { type = value; } }

        private int level;
        public int Level { set { level = value; } }

        private int trait;
        public int Trait { set { trait = value; } }

        private int state;
        public int State { set { state = value; } }

        private double nodeLength;
        public double NodeLength { set { nodeLength = value; } }

        private int subXwl;
        public int SubXwl { set { subXwl = value; } }

        private int subZlb;
        public int SubZlb { set { subZlb = value; } }

        private string fzFfLh;
        public string FzFfLh { set { fzFfLh = value; } }

        private string fzFfQbf;
        public string FzFfQbf { set { fzFfQbf = value; } }

        private string f250;
        public string F250 { set { f250 = value; } }

        private string id;
        public string Id { get { return id; } set { id = value; } }
        #endregion

        public bool HasDummyChild
        {
            // True only when the placeholder is the sole child; the root constructor appends it
            // after any real children, so there it is true only for roots with no descendants.
            get { return children.Count == 1 && children[0] == DummyChild; }
        }

        private bool isSelected = false;
        public IsisView Parent
        {
            set { _parent = value; }
        }
        private ObservableCollection<IsisView> children = new ObservableCollection<IsisView>();
        public ObservableCollection<IsisView> Children
        {
            get { return children; }
            set { children = value; }
        }

        public string Zs
        {
            set { zs = value; }
        }

        public string Title
        {
            get { return title; }
            set { title = value; NotifyPropertyChanged("Title"); }
        }

        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                isSelected = value;
            }
        }

        public bool IsExpanded
        {
            get { return _isExpanded; }
            set
            {
                // Notification fires only on an actual change, but the walk up to _parent runs on
                // every set to true; each ancestor notifies only if it was collapsed.
                if (_isExpanded != value)
                {
                    _isExpanded = value;
                    NotifyPropertyChanged("IsExpanded");
                }

                // Expand all the way up to the root.
                if (_isExpanded && _parent != null)
                    _parent.IsExpanded = true;
            }
        }

        public Brush ForegroundBrush
        {
            get { return foregroundBrush; }
            set { foregroundBrush = value;NotifyPropertyChanged("ForegroundBrush"); }
        }
        /// <summary>
        /// Starts black; the single-record constructor changes it for states 2, 3 and 4, and any
        /// other state keeps black.
        /// </summary>
        private Brush foregroundBrush = new SolidColorBrush(Colors.Black);

        public IsisView()
        {
        }

        /// <summary>
        /// 根据从数据库读取的记录集创建条目。
        /// </summary>
        /// <param name="totalData">Linq实体集</param>
        /// <param name="parentID">父节点ID</param>
        /// <param name="parent">父Thesaurus</param>
        public IsisView(List<Clc5.DataModel.DataEntity> totalData, string parentID, IsisView parent, int pt)
        {
            // Builds the whole subtree eagerly: each record whose ParentKey equals parentID
            // becomes a child, which is built with its own Key as parentID. Recursion stops where
            // no record names that Key as parent, so the records must not form a Key/ParentKey
            // cycle. The pt argument is not read.
            _parent = parent;
            foreach (Clc5.DataModel.DataEntity dm in totalData)
            {
                if (parentID == dm.ParentKey)
                {
                    // The child's constructor has already built its own children before these
                    // properties are set on it.
                    IsisView c = new IsisView(totalData, dm.Key, this,0);
                    c.Id = dm.Key;
                    c.Title = dm.ClassName;
                    c.Level = dm.Level;
                    c.Trait = dm.Trait;
                    c.State = dm.State;
                    // The stored length is the record value times 10.2, e.g. 5 becomes 51.
                    c.NodeLength = dm.NodeLength * 10.2;
                    c.F250 = dm.Fld250;
                    // Empty strings are skipped, so the field stays null.
                    if (!String.IsNullOrEmpty(dm.Comment)) c.Zs = dm.Comment;
                    if (!String.IsNullOrEmpty(dm.FzFfLh)) c.FzFfLh = dm.FzFfLh;
                    if (!String.IsNullOrEmpty(dm.FzFfQbf)) c.FzFfQbf = dm.FzFfQbf;
                    c.SubXwl = dm.SubXwl;
                    c.SubZlb = dm.SubZlb;
                    children.Add(c);
                }
            }
        }

        public IsisView(List<Clc5.DataModel.DataEntity> totalData,string parentID, IsisView parent)
        {
            // The same eager recursive build as the four-argument overload, recursing through this
            // three-argument form.
            _parent = parent;
            foreach (Clc5.DataModel.DataEntity dm in totalData)
            {
                if (parentID == dm.ParentKey)
                {
                    IsisView c = new IsisView(totalData,dm.Key,this);
                    c.Id = dm.Key;
                    c.Title = dm.ClassName;
                    c.Level = dm.Level;
                    c.Trait = dm.Trait;
                    c.State = dm.State;
                    c.NodeLength = dm.NodeLength * 10.2;
                    c.F250 = dm.Fld250;
                    if (!String.IsNullOrEmpty(dm.Comment)) c.Zs = dm.Comment;
                    if (!String.IsNullOrEmpty(dm.FzFfLh)) c.FzFfLh = dm.FzFfLh;
                    if (!String.IsNullOrEmpty(dm.FzFfQbf)) c.FzFfQbf = dm.FzFfQbf;
                    c.SubXwl = dm.SubXwl;
                    c.SubZlb = dm.SubZlb;
                    children.Add(c);
                }
            }
        }

        public IsisView(Clc5.DataModel.DataEntity dm, IsisView parent)
        {
            // Builds one node without scanning any list; it reads parent.type, so a null parent
            // throws here.
            myType = parent.type;
            Id = dm.Key;
            Title = dm.ClassName;
            Level = dm.Level;
            Trait = dm.Trait;
            State = dm.State;
            NodeLength = dm.NodeLength * 10.2;
            F250 = dm.Fld250;
            //催生2：已排版的字条；3：已交审的字条；4：已导入的字条。
            if (dm.State == 2)//退回的核定条目
            {
                foregroundBrush = new SolidColorBrush(Colors.Red);
            }
            else if (dm.State == 3)//交审完成的核定条目
            {
                foregroundBrush = new SolidColorBrush(Colors.Green);
            }
            else if (dm.State == 4)//导入完成的核定条目
            {
                foregroundBrush = new SolidColorBrush(Colors.Orange);
            }
            if (!String.IsNullOrEmpty(dm.Comment)) Zs = dm.Comment;
            if (!String.IsNullOrEmpty(dm.FzFfLh)) FzFfLh = dm.FzFfLh;
            if (!String.IsNullOrEmpty(dm.FzFfQbf)) FzFfQbf = dm.FzFfQbf;
            SubXwl = dm.SubXwl;
            SubZlb = dm.SubZlb;
            _parent = parent;
            children = new ObservableCollection<IsisView>();
            // A positive SubXwl or SubZlb means children exist but are not loaded; the placeholder
            // makes the node expandable, and HasDummyChild reports this state.
            if (subXwl > 0||subZlb>0)
            {
                children.Add(DummyChild);
            }
        }

        public IsisView(List<Clc5.DataModel.DataEntity> rootData,string lx)
        {
            // Each root record gets a subtree built by searching rootData for records whose
            // ParentKey is that root's Key. The containing object itself has no _parent and no
            // data; its Children are the roots.
            foreach (Clc5.DataModel.DataEntity dm in rootData)
            {
                IsisView c = new IsisView(rootData, dm.Key,this);
                c.myType = lx;
                c.Id = dm.Key;
                c.Title = dm.ClassName;
                c.Level = 0;
                c.Trait = dm.Trait;
                c.State = dm.State;
                c.NodeLength = dm.NodeLength * 10.2;
                c.SubXwl = dm.SubXwl;
                // Unlike the other constructors, this one sets Level and SubZlb to 0 and copies
                // the comment even when it is empty.
                c.SubZlb = 0;
                c.Zs = dm.Comment;
                // The placeholder is appended after any real children, so HasDummyChild is true
                // only if the subtree search found none.
                c.children.Add(DummyChild);
                children.Add(c);
            }
        }

        #region 为故事返回值预留的属性
        /// <summary>
        /// Slots are written at Length - depth: with depth at its initial 4, a match writes index 1
        /// and counts into hitCounts[4]. Depth is lowered only while the matching child's
        /// LocationLh runs, and that child uses its own depth and arrays.
        /// </summary>
        private string[] titles = new string[5];

        private string[] ids = new string[5];

        private int[] hitCounts = new int[5];
        /// <summary>
        /// Acts only when lhArr has more than three dot-separated parts. The last two parts are
        /// joined without a dot into showID: "A.1.2.3" gives n = 2 and showID "23". Each child
        /// whose FzFfQbf, or else FzFfLh, starts ordinally with showID is recorded and searched in
        /// turn, using the first n parts plus its own FzFfLh, here "A.1." + FzFfLh.
        /// </summary>
        public void LocationLh( string lhArr)
        {
            bool end = true;
            string[] jd = lhArr.Split('.');
            if ( 3 < jd.Length)
            {
                int n = jd.Length - 2;
                string showID = System.String.Empty;
                for (int i = n; i < jd.Length; i++)
                {
                    showID += jd[i];
                }
                hitCounts[depth] = 0;
                foreach (IsisView c in children)
                {
                    // Children with neither code are skipped; FzFfQbf is used whenever it is set.
                    if (String.IsNullOrEmpty(c.fzFfLh) && String.IsNullOrEmpty(c.fzFfQbf)) continue;
                    string childLh=c.fzFfQbf != null ? c.fzFfQbf : c.fzFfLh;
                    if (childLh.StartsWith(showID, StringComparison.Ordinal))
                    {
                        end = false;
                        titles[titles.Length - depth] = c.title;
                        ids[ids.Length - depth] = c.id;
                        hitCounts[depth]++;
                        depth--;
                        StringBuilder childLhArr = new StringBuilder();
                        for (int i = 0; i < n; i++)
                        {
                            childLhArr.Append(jd[i]);
                            childLhArr.Append(".");
                        }
                        childLhArr.Append(c.fzFfLh);

                        c.LocationLh(childLhArr.ToString());
                        depth++;
                    }
                    // end stays true until the first match, so each non-matching child before it
                    // clears every title and id slot and this level's hit count; after a match
                    // nothing is cleared.
                    if (end)
                    {
                        for (int i=0;i<titles.Length;i++)
                        {
                            titles[i] = ids[i] = String.Empty;
                        }
                        hitCounts[depth] = 0;
                    }
                }
            }
        }

        private int depth = 4;
        #endregion
    }
    /// <summary>
    /// Holds a key path, a display key and display text, all set through write-only properties.
    /// </summary>
    public class Result
    {

        private string keyArr;
        public string KeyArr { set { keyArr = value; } }

        private string dispKey;
        public string DispKey { set { dispKey = value; } }

        private string dispText;
        public string DispText { set { dispText = value; } }

        public Result() { }
    }
}
