/*
 * Builds a dialog that lists the given strings in a sorted, owner-drawn list box, with OK and
 * Cancel buttons labelled by the text provider under the keys OK_btn and Cancel_btn. The list box
 * allows no selection, so it only displays the items, and lb_items_DrawItem paints each one
 * character by character.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using Point = System.Drawing.Point;
using Library;
using System.Drawing.Drawing2D;
using System.Security.Cryptography;

namespace ZWLibrary.UserInput
{
  public partial class StringsSelector_dlg : Form
  {
    private ListBox lb_items;
    private List<string> _items;

    public StringsSelector_dlg(List<string> items, ITextProvider textProvider, string title)
    {
      _items = items;
      lb_items = new ListBox();
      lb_items.FormattingEnabled = true;
      lb_items.Size = new System.Drawing.Size(176, 160);
      lb_items.Sorted = true;
      lb_items.SelectionMode = SelectionMode.None;
      lb_items.Location = new Point(10, 30);
      lb_items.Enabled = true;

      lb_items.DrawMode = DrawMode.OwnerDrawFixed;
      lb_items.DrawItem -= lb_items_DrawItem;
      // Removing the handler first keeps it from being attached twice.
      lb_items.DrawItem += lb_items_DrawItem;

      foreach (string item in _items)
      {
        lb_items.Items.Add(item);
      }

      this.Controls.Add(lb_items);
      Text = title;

      this.ControlBox = false;
      Button okButton = new Button();
      okButton.Text = textProvider.get("OK_btn");
      okButton.Click += new EventHandler(this.ok_btn_click);
      okButton.Location = new Point(30, 250);
      // DialogResult on both buttons, together with AcceptButton and CancelButton, lets Enter and
      // Esc close a modally shown dialog with OK or Cancel.
      okButton.DialogResult = DialogResult.OK;
      okButton.Parent = this;
      AcceptButton = okButton;

      Button cancelButton = new Button();
      cancelButton.Text = textProvider.get("Cancel_btn");
      cancelButton.Location = new Point(100, 250);
      cancelButton.DialogResult = DialogResult.Cancel;
      cancelButton.Parent = this;
      CancelButton = cancelButton;
    }

    void lb_items_DrawItem(object sender, DrawItemEventArgs e)
    {
      var senderListBox = (ListBox)sender;
      int itemIndex = e.Index;
      // A negative index, as for an empty list, draws nothing.
      if (itemIndex < 0) { return; }


      Graphics myGraphics = senderListBox.CreateGraphics();


      int offsetX = 0;
      foreach (char letter in senderListBox.Items[itemIndex].ToString())
      {
        var item = letter.ToString();
        var brushColor = Color.Black;
        var brush = new SolidBrush(brushColor);

        e.Graphics.DrawString(item, e.Font,
            brush,
            new Point(e.Bounds.X + offsetX, e.Bounds.Y));
        brush.Dispose();

        var fontB = new Font(e.Font, FontStyle.Bold);
        Size customTextSize = e.Graphics.MeasureString(item, fontB).ToSize();
        fontB.Dispose();
        // Each character moves the pen by its bold width less that width divided by (font size +
        // 6) / 2. For an 8.25-point font the divisor is 7.125, so a letter 10 pixels wide in bold
        // moves the pen (int)(10 - 1.40) = 8 pixels.
        var offset = (e.Font.Size + 6) / 2;
        offsetX += (int)(customTextSize.Width - (customTextSize.Width / offset));
      }
      myGraphics.Dispose();
    }

    private void ok_btn_click(object sender, EventArgs e)
    {

    }
  }

}
