/*
 * Modal form for choosing and ordering strings. The left list starts with all the given strings.
 * Items move to the right list with the > button, a double click or a drag, and move back with the
 * < button. The up and down buttons reorder the right list. Clicking OK copies the right list, top
 * to bottom, into Selected, and button captions come from the text provider when the form loads.
 */
using Library;
using System.Collections.Generic;
using System.Drawing;
using Point = System.Drawing.Point;
using System.Linq;
using System.Windows.Forms;

namespace ZWLibrary.UserInput
{
    public partial class StringsSelector_dlg : Form
    {

        private ITextProvider _texts;
        private List<string> _strings;
        private string _header;
        /// <summary>
        /// Null until OK is clicked; after that it holds the right-list texts in display order.
        /// </summary>
        public List<string> Selected;

        private System.ComponentModel.IContainer components;
        private Button IDOK;
        private Button IDCancel;
        private ListView allTexts_list;
        private ColumnHeader Texts;
        private Button select_btn;
        private Button up_btn;
        private Button down_btn;
        private Button unselect_btn;
        private ListView Selected_list;
        private ColumnHeader columnHeader1;

        public StringsSelector_dlg(ITextProvider texts, List<string> strings, string header)
        {
            _texts = texts;
            _strings = strings;
            _header = header;
            InitializeComponent();
            this.StartPosition = FormStartPosition.CenterParent;
        }

        /// <summary>
        /// Runs on the form's Load event, after InitializeComponent, so the columns, labels and
        /// rows are set only once the controls exist.
        /// </summary>
        private void OnLoad(object sender, System.EventArgs e)
        {
            StretchColumns();
            InitLabels();
            InitContent();
        }

        private void StretchColumns()
        {
            // Column width is the list width less a margin, e.g. 165 - 25 = 140 for the left list
            // and 165 - 20 = 145 for the right list at their designed sizes.
            allTexts_list.Columns[0].Width = allTexts_list.Width - 25;
            Selected_list.Columns[0].Width = Selected_list.Width - 20;
        }

        private void InitLabels()
        {
            // Keys OK_btn and Cancel_btn replace the designer placeholder captions "_ok" and
            // "_cancel"; the header becomes the window title.
            IDOK.Text = _texts.get("OK_btn");
            IDCancel.Text = _texts.get("Cancel_btn");
            this.Text = _header;
        }

        private void InitContent()
        {
            // Rows are added in input order, and duplicate strings become separate rows.
            _strings.ForEach(s => { allTexts_list.Items.Add(s); } );
        }


        private void select_btn_Click(object sender, System.EventArgs e)
        {
            // The selection is copied to an array first, because AddToSelected removes rows from
            // this list while the loop runs.
            var items = allTexts_list.SelectedItems.Cast<ListViewItem>().ToArray();
            for (int i = 0; i < items.Length; i++)
            {
                AddToSelected(items[i]);
            }
        }

        private void AddToSelected(ListViewItem item)
        {
            AddToSelected(item.Text);
        }

        /// <summary>
        /// Returns early if the same text is already in the right list, so a repeated drop or click
        /// adds it only once. Otherwise it appends the text at the bottom and removes the matching
        /// text from the left list.
        /// </summary>
        private void AddToSelected(string item)
        {
            foreach (ListViewItem lvi in Selected_list.Items)
            {
                if (lvi.Text.Equals(item)) { return; }
            }
            Selected_list.Items.Add(item);
            RemoveFromAllItems(item);
        }

        private void RemoveFromAllItems(string item)
        {
            foreach (ListViewItem lvi in allTexts_list.Items)
            {
                if (lvi.Text.Equals(item)) { allTexts_list.Items.Remove(lvi); }
            }
        }

        private void unselect_btn_Click(object sender, System.EventArgs e)
        {
            // Copied first for the same reason as the select button: removing rows changes
            // SelectedItems during the loop.
            var items = Selected_list.SelectedItems.Cast<ListViewItem>().ToArray();
            for (int i = 0; i < items.Length; i++)
            {
                ListViewItem item = items[i];
                // Each returned row goes to the end of the left list, not back to its former
                // position.
                allTexts_list.Items.Add(item.Text);
                Selected_list.Items.Remove(item);
            }
        }

        private void up_btn_Click(object sender, System.EventArgs e)
        {
            // Each selected row, taken in selection order, is removed and reinserted one place
            // higher; a row already at the top stays.
            for (int i = 0; i < Selected_list.SelectedItems.Count; i++)
            {
                ListViewItem item = Selected_list.SelectedItems[i];
                int index = item.Index;
                if (index == 0) { continue; }
                Selected_list.Items.Remove(item);
                Selected_list.Items.Insert(index - 1, item);
            }
        }

        private void down_btn_Click(object sender, System.EventArgs e)
        {
            // Mirrors the up button but walks the selection from its end, so the lowest selected
            // rows move first; a row already last stays.
            for (int i = Selected_list.SelectedItems.Count - 1; i >= 0; i--)
            {
                ListViewItem item = Selected_list.SelectedItems[i];
                int index = item.Index;
                if (index == Selected_list.Items.Count - 1) { continue; }
                Selected_list.Items.Remove(item);
                Selected_list.Items.Insert(index+1, item);
            }
        }

        private void IDOK_Click(object sender, System.EventArgs e)
        {
            // Filled here before ShowDialog returns, because the button's DialogResult closes the
            // form only after this click handler runs.
            Selected = new List<string>();
            for (int i = 0; i < Selected_list.Items.Count; i++)
            {
                Selected.Add(Selected_list.Items[i].Text);
            }
        }

        private void OnItemDragingStart(object sender, ItemDragEventArgs e)
        {
            // Dragging any left-list item drags the whole current left selection as a Move.
            var Items = allTexts_list.SelectedItems.Cast<ListViewItem>().ToArray();
            // The items go in under their own type; OnDrop reads the ListViewItem[] form.
            var dragdropObject = new DataObject();
            dragdropObject.SetData((object)Items);
            Selected_list.DoDragDrop(dragdropObject, DragDropEffects.Move);
        }

        private void OnDrop(object sender, DragEventArgs e)
        {
            // Data in any other format gives null, and the drop is ignored.
            var data = e.Data.GetData(typeof(ListViewItem[])) as ListViewItem[];
            if (data == null) return;
            foreach (var li in data)
                AddToSelected(li);
        }

        private void OnDragEnter(object sender, DragEventArgs e)
        {
            // Setting a Move effect on entry is what lets the drop be accepted; with no effect the
            // DragDrop event would not fire.
            e.Effect = DragDropEffects.Move;
        }

        private void OnAllTextsItemDoubleClicked(object sender, System.EventArgs e)
        {
            // A double click moves the whole current selection, the same as the > button.
            var items = allTexts_list.SelectedItems.Cast<ListViewItem>().ToArray();
            for (int i = 0; i < items.Length; i++)
            {
                AddToSelected(items[i]);
            }
        }

        private void OnDragLeave(object sender, System.EventArgs e)
        {
           
        }

        private void OnDragOver(object sender, DragEventArgs e)
        {
            
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out the left list, four narrow buttons between the lists (&gt; and &lt; at the top,
        /// up and down lower), and the right list, which accepts drops. Both lists show one
        /// headerless full-row column and keep the selection visible without focus; OK is the
        /// form's accept button.
        /// </summary>
        private void InitializeComponent()
        {
            this.IDOK = new Button();
            this.IDCancel = new Button();
            this.allTexts_list = new ListView();
            this.Texts = new ColumnHeader();
            this.select_btn = new Button();
            this.up_btn = new Button();
            this.down_btn = new Button();
            this.unselect_btn = new Button();
            this.Selected_list = new ListView();
            this.columnHeader1 = new ColumnHeader();
            this.SuspendLayout();
            // 
            // IDOK
            // 
            this.IDOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.IDOK.DialogResult = DialogResult.OK;
            this.IDOK.Location = new Point(340, 290);
            this.IDOK.Name = "IDOK";
            this.IDOK.Size = new Size(75, 23);
            this.IDOK.TabIndex = 0;
            this.IDOK.Text = "_ok";
            this.IDOK.UseVisualStyleBackColor = true;
            this.IDOK.Click += new System.EventHandler(this.IDOK_Click);
            // 
            // IDCancel
            // 
            this.IDCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.IDCancel.DialogResult = DialogResult.Cancel;
            this.IDCancel.Location = new Point(259, 290);
            this.IDCancel.Name = "IDCancel";
            this.IDCancel.Size = new Size(75, 23);
            this.IDCancel.TabIndex = 1;
            this.IDCancel.Text = "_cancel";
            this.IDCancel.UseVisualStyleBackColor = true;
            // 
            // allTexts_list
            // 
            this.allTexts_list.Columns.AddRange(new ColumnHeader[] { this.Texts });
            this.allTexts_list.FullRowSelect = true;
            this.allTexts_list.HeaderStyle = ColumnHeaderStyle.None;
            this.allTexts_list.HideSelection = false;
            this.allTexts_list.Location = new Point(12, 12);
            this.allTexts_list.Name = "allTexts_list";
            this.allTexts_list.Size = new Size(165, 258);
            this.allTexts_list.TabIndex = 2;
            this.allTexts_list.UseCompatibleStateImageBehavior = false;
            this.allTexts_list.View = View.Details;
            this.allTexts_list.ItemDrag += new ItemDragEventHandler(this.OnItemDragingStart);
            this.allTexts_list.DoubleClick += new System.EventHandler(this.OnAllTextsItemDoubleClicked);
            // 
            // select_btn
            // 
            this.select_btn.Location = new Point(193, 40);
            this.select_btn.Name = "select_btn";
            this.select_btn.Size = new Size(39, 23);
            this.select_btn.TabIndex = 4;
            this.select_btn.Text = ">";
            this.select_btn.UseVisualStyleBackColor = true;
            this.select_btn.Click += new System.EventHandler(this.select_btn_Click);
            // 
            // up_btn
            // 
            this.up_btn.Location = new Point(193, 151);
            this.up_btn.Name = "up_btn";
            this.up_btn.Size = new Size(39, 23);
            this.up_btn.TabIndex = 5;
            this.up_btn.Text = "/\\";
            this.up_btn.UseVisualStyleBackColor = true;
            this.up_btn.Click += new System.EventHandler(this.up_btn_Click);
            // 
            // down_btn
            // 
            this.down_btn.Location = new Point(193, 180);
            this.down_btn.Name = "down_btn";
            this.down_btn.Size = new Size(39, 23);
            this.down_btn.TabIndex = 6;
            this.down_btn.Text = "\\/";
            this.down_btn.UseVisualStyleBackColor = true;
            this.down_btn.Click += new System.EventHandler(this.down_btn_Click);
            // 
            // unselect_btn
            // 
            this.unselect_btn.Location = new Point(193, 69);
            this.unselect_btn.Name = "unselect_btn";
            this.unselect_btn.Size = new Size(39, 23);
            this.unselect_btn.TabIndex = 7;
            this.unselect_btn.Text = "<";
            this.unselect_btn.UseVisualStyleBackColor = true;
            this.unselect_btn.Click += new System.EventHandler(this.unselect_btn_Click);
            // 
            // Selected_list
            // 
            this.Selected_list.AllowDrop = true;
            this.Selected_list.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.Selected_list.Columns.AddRange(new ColumnHeader[] { this.columnHeader1 });
            this.Selected_list.FullRowSelect = true;
            this.Selected_list.HeaderStyle = ColumnHeaderStyle.None;
            this.Selected_list.HideSelection = false;
            this.Selected_list.Location = new Point(259, 12);
            this.Selected_list.Name = "Selected_list";
            this.Selected_list.Size = new Size(165, 258);
            this.Selected_list.TabIndex = 8;
            this.Selected_list.UseCompatibleStateImageBehavior = false;
            this.Selected_list.View = View.Details;
            this.Selected_list.DragDrop += new DragEventHandler(this.OnDrop);
            this.Selected_list.DragEnter += new DragEventHandler(this.OnDragEnter);
            this.Selected_list.DragOver += new DragEventHandler(this.OnDragOver);
            this.Selected_list.DragLeave += new System.EventHandler(this.OnDragLeave);
            // 
            // StringsSelector_dlg
            // 
            this.AcceptButton = this.IDOK;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(427, 325);
            this.Controls.Add(this.Selected_list);
            this.Controls.Add(this.unselect_btn);
            this.Controls.Add(this.down_btn);
            this.Controls.Add(this.up_btn);
            this.Controls.Add(this.select_btn);
            this.Controls.Add(this.allTexts_list);
            this.Controls.Add(this.IDCancel);
            this.Controls.Add(this.IDOK);
            this.Name = "StringsSelector_dlg";
            this.Text = "StringsSelector_dlg";
            this.Load += new System.EventHandler(this.OnLoad);
            this.ResumeLayout(false);
        }
    }
}
