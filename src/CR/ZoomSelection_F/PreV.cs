/*
 * Shows preview thumbnails of element types for one document at a time, chosen from a combo box
 * that lists each document in the static Els by its Title. Els must be filled before the form is
 * constructed, because the constructor binds its keys to the combo box. Each change of document
 * rebuilds the image list and the list view from that document's types; types that return no
 * preview image are left out.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;

namespace GaldaFen.CR.ZoomSelection_F
{
    public class PreV : System.Windows.Forms.Form
    {
        private IContainer components;
        private ListView listView1;
        private ComboBox comboBox3;
        private Label label3;

        /// <summary>
        /// Maps each document to the element types whose previews are shown for it.
        /// </summary>
        public static Dictionary<Document, List<ElementType>> Els { get; set; }

        public PreV()
        {
            InitializeComponent();
            var vs = Els.Keys.ToList();
            comboBox3.DataSource = vs;
            comboBox3.DisplayMember = "Title";
        }

        private void comboBox3_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            listView1.Items.Clear();
            // The previous document's image list is released before a new one is made.
            listView1.LargeImageList?.Dispose();
            listView1.LargeImageList = null;
            // Finds the entry whose key is the document now selected in the combo box.
            KeyValuePair<Document, List<ElementType>> keyValuePair = Els.Where(x => x.Key == comboBox3.SelectedItem as Document).FirstOrDefault();
            List<ElementType> values = keyValuePair.Value;
            var img = new ImageList();
            // The size matches the 100 by 100 previews requested below.
            img.ImageSize = new Size(100, 100);
            img.ColorDepth = ColorDepth.Depth32Bit;
            var els = new List<ElementType>();
            foreach (var item1 in values)
            {
                // GetPreviewImage returns null when a type has no preview image; such types are
                // skipped so that els and the image list stay in the same order.
                var pr = item1.GetPreviewImage(new Size(100, 100));
                if (pr != null)
                {
                    // Each image is keyed by the type's id, and the same key is set on its list
                    // item.
                    img.Images.Add(item1.Id.IntegerValue.ToString(), pr);
                    els.Add(item1);
                }
            }
            listView1.LargeImageList = img;
            var i = 0;
            foreach (var item1 in els)
            {
                var lv = new ListViewItem();
                // Shows the family name and the type name on separate lines.
                lv.Text = item1.FamilyName + "\n" + item1.Name;
                lv.ImageKey = item1.Id.IntegerValue.ToString();
                // Because els and the image list share the same order, i gives the same image as
                // the key.
                lv.ImageIndex = i++;
                listView1.Items.Add(lv);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(PreV));
            listView1 = new ListView();
            comboBox3 = new ComboBox();
            label3 = new Label();
            SuspendLayout();
            listView1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            listView1.GridLines = true;
            listView1.HideSelection = false;
            listView1.Location = new System.Drawing.Point(12, 35);
            listView1.Name = "listView1";
            listView1.Size = new Size(584, 338);
            listView1.TabIndex = 0;
            listView1.UseCompatibleStateImageBehavior = false;
            comboBox3.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBox3.FormattingEnabled = true;
            comboBox3.Location = new System.Drawing.Point(73, 8);
            comboBox3.Name = "comboBox3";
            comboBox3.Size = new Size(257, 21);
            comboBox3.TabIndex = 1;
            comboBox3.SelectedIndexChanged += new System.EventHandler(comboBox3_SelectedIndexChanged);
            label3.AutoSize = true;
            label3.Location = new System.Drawing.Point(12, 11);
            label3.Name = "label3";
            label3.Size = new Size(55, 13);
            label3.TabIndex = 14;
            label3.Text = "Document";
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(606, 383);
            Controls.Add(label3);
            Controls.Add(comboBox3);
            Controls.Add(listView1);
            Icon = (Icon)resources.GetObject("$this.Icon");
            Name = "PreV";
            Text = "PreV";
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
