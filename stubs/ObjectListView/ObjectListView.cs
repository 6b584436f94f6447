// A stand-in for the ObjectListView control library (namespace BrightIdeasSoftware), which no
// package registry serves. It holds only what SellaRex uses: a ListView whose rows are model
// objects and whose cells show a named property of each object.
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace BrightIdeasSoftware
{
    /// <summary>A ListView whose rows are model objects; each OLVColumn shows one property.</summary>
    public class ObjectListView : ListView, ISupportInitialize
    {
        public enum ColumnSelectBehaviour
        {
            None,
            InlineMenu,
            Submenu,
            ModelDialog
        }

        protected readonly List<object> objects = new List<object>();

        public List<OLVColumn> AllColumns { get; set; } = new List<OLVColumn>();
        public bool CellEditUseWholeCell { get; set; }
        public bool HeaderUsesThemes { get; set; }
        public bool HeaderWordWrap { get; set; }
        public Color HighlightBackgroundColor { get; set; }
        public Color HighlightForegroundColor { get; set; }
        public bool IncludeColumnHeadersInCopy { get; set; }
        public int RowHeight { get; set; } = -1;
        public ColumnSelectBehaviour SelectColumnsOnRightClickBehaviour { get; set; }
        public bool ShowImagesOnSubItems { get; set; }
        public bool UseSubItemCheckBoxes { get; set; }

        /// <summary>The first selected row, or null.</summary>
        public OLVListItem SelectedItem
        {
            get { return SelectedIndices.Count > 0 ? Items[SelectedIndices[0]] as OLVListItem : null; }
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

        public virtual void AddObjects(ICollection modelObjects)
        {
            BeginUpdate();
            foreach (object modelObject in modelObjects)
            {
                objects.Add(modelObject);
                Items.Add(MakeItem(modelObject));
            }
            EndUpdate();
        }

        /// <summary>Shows the object's current property values in its row.</summary>
        public virtual void RefreshObject(object modelObject)
        {
            int index = objects.IndexOf(modelObject);
            if (index >= 0)
            {
                FillItem(Items[index], modelObject);
            }
        }

        protected OLVListItem MakeItem(object modelObject)
        {
            OLVListItem item = new OLVListItem(modelObject);
            FillItem(item, modelObject);
            return item;
        }

        private void FillItem(ListViewItem item, object modelObject)
        {
            for (int i = 0; i < Columns.Count; i++)
            {
                OLVColumn column = Columns[i] as OLVColumn;
                string text = column != null ? column.GetText(modelObject) : "";
                if (i < item.SubItems.Count)
                {
                    item.SubItems[i].Text = text;
                }
                else
                {
                    item.SubItems.Add(text);
                }
            }
        }
    }

    /// <summary>An ObjectListView in virtual mode: rows are built from the objects when shown.</summary>
    public class FastObjectListView : ObjectListView
    {
        public FastObjectListView()
        {
            VirtualMode = true;
        }

        public override void AddObjects(ICollection modelObjects)
        {
            foreach (object modelObject in modelObjects)
            {
                objects.Add(modelObject);
            }
            VirtualListSize = objects.Count;
            Invalidate();
        }

        public override void RefreshObject(object modelObject)
        {
            int index = objects.IndexOf(modelObject);
            if (index >= 0)
            {
                RedrawItems(index, index, true);
            }
        }

        protected override void OnRetrieveVirtualItem(RetrieveVirtualItemEventArgs e)
        {
            e.Item = MakeItem(objects[e.ItemIndex]);
            base.OnRetrieveVirtualItem(e);
        }
    }

    /// <summary>A column showing the property named AspectName of each row's object.</summary>
    public class OLVColumn : ColumnHeader
    {
        public string AspectName { get; set; }

        internal string GetText(object modelObject)
        {
            if (modelObject == null || string.IsNullOrEmpty(AspectName))
            {
                return "";
            }
            object value = modelObject.GetType().GetProperty(AspectName)?.GetValue(modelObject, null);
            return value == null ? "" : value.ToString();
        }
    }

    /// <summary>A row of an ObjectListView; RowObject is the model object it shows.</summary>
    public class OLVListItem : ListViewItem
    {
        public OLVListItem(object rowObject)
        {
            RowObject = rowObject;
        }

        public object RowObject { get; }
    }
}
