/*
 * Lets the user add Revit elements to a list owned by the window that opened this dialog, by
 * repeated single picks, a rectangle pick, picks in linked models, or the current selection; each
 * of these actions closes the dialog when it finishes. Ticking the check box fills the combo box
 * with model category names, and choosing one sets the static Cat, which SF reads to limit which
 * elements can be picked. Every button resets Cat to null before closing, so a chosen category
 * does not carry over to the next use of SF or of this dialog.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Selection;

namespace GaldaFen.CR.ZoomSelection_F
{
    public class PSelect : System.Windows.Forms.Form
    {
        private IContainer components;
        private Button button2;
        private ComboBox comboBox1;
        private Label label1;
        private Button button3;
        private Button button1;
        private CheckBox checkBox1;
        private Button button4;
        private Button button5;

        /// <summary>
        /// Static so that SF, which holds no reference to this form, can read the chosen category
        /// name; null means no category filter, and it is shared by all instances.
        /// </summary>
        public static string Cat { get; set; }

        // The document and pick list of the window that opened this one. Picks are added to
        // PIDS, which that window merges when this one closes.
        private Autodesk.Revit.UI.UIDocument uidoc;
        private Document doc;
        private List<Element> PIDS;

        /// <summary>
        /// pids is kept by reference, so every element added to PIDS is visible to the caller once
        /// the dialog closes.
        /// </summary>
        public PSelect(System.Windows.Forms.Form owner, Autodesk.Revit.UI.UIDocument uidoc, List<Element> pids)
        {
            InitializeComponent();
            this.uidoc = uidoc;
            doc = uidoc.Document;
            PIDS = pids;
            // Sets the outer window size, replacing the size that follows from the ClientSize set
            // in InitializeComponent.
            this.Width = 230;
            this.Height = 222;
            StartPosition = FormStartPosition.Manual;
            // This window opens at the position of the window that opened it.
            Location = owner.Location;
        }

        /// <summary>
        /// Lists only model categories of doc that allow bound parameters.
        /// </summary>
        public List<Category> Cats()
        {
            Categories cs = doc.Settings.Categories;
            var cs1 = new List<Category>();
            // Scans every category in the document's settings; a category must pass both tests to
            // be listed.
            foreach (Category item in cs)
                if (item.AllowsBoundParameters && item.CategoryType == Autodesk.Revit.DB.CategoryType.Model)
                {
                    cs1.Add(item);
                }
            return cs1;
        }

        private void comboBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The combo box is filled with category names, so SelectedItem is a name string that
            // SF compares with each element's category name.
            Cat = comboBox1.SelectedItem as string;
        }

        private void checkBox1_CheckedChanged(object sender, EventArgs e)
        {
            // Clearing the list and Cat first means that unchecking removes the filter, and
            // re-checking needs a new category choice before filtering applies.
            comboBox1.Items.Clear();
            Cat = null;
            if (checkBox1.Checked)
            {
                try
                {
                    comboBox1.Enabled = true;
                    // Only names are added; the combo box's Sorted setting orders them
                    // alphabetically.
                    Cats().ForEach(x => comboBox1.Items.Add(x.Name));
                }
                catch (Exception)
                {}
            }
            else
            {
                comboBox1.Enabled = false;
            }
        }

        private void button2_Click(object sender, EventArgs e)
        {
            Cat = null;
            Close();
        }

        private void button3_Click(object sender, EventArgs e)
        {
            try
            {
                // Picks one element per pass so the user can keep picking; Esc makes PickObject
                // throw, and the inner catch ends the loop while keeping every element already
                // added.
                while (true)
                {
                    try
                    {
                        if (Cat != null)
                        {
                            // SF accepts only elements whose category name equals Cat.
                            var r = uidoc.Selection.PickObject(ObjectType.Element, new SF(), "Select Element(s) then Press Esc");
                            var e1 = doc.GetElement(r.ElementId);
                            PIDS.Add(e1);
                        }
                        else
                        {
                            var r = uidoc.Selection.PickObject(ObjectType.Element, "Select Element(s) then Press Esc");
                            var e1 = doc.GetElement(r.ElementId);
                            PIDS.Add(e1);
                        }
                    }
                    catch (Exception)
                    {
                        break;
                    }
                }
            }
            catch (Exception)
            {}
            Cat = null;
            Close();
        }

        private void button1_Click(object sender, EventArgs e)
        {
            // Unchecking clears Cat through the check box handler, and the combo box can only set
            // Cat while it is checked, so linked picks are never category-filtered.
            checkBox1.Checked = false;
            try
            {
                while (true)
                {
                    try
                    {
                        // A linked pick returns the link instance's id in ElementId and the
                        // element's id inside the linked model in LinkedElementId.
                        var r = uidoc.Selection.PickObject(ObjectType.LinkedElement, "Select Linked Element(s) then Press Esc");
                        // The element comes from the linked document, not from doc.
                        var e1 = (doc.GetElement(r.ElementId) as RevitLinkInstance).GetLinkDocument().GetElement(r.LinkedElementId);
                        PIDS.Add(e1);
                    }
                    catch (Exception)
                    {
                        break;
                    }
                }
            }
            catch (Exception)
            {}
            Cat = null;
            Close();
        }

        private void button4_Click(object sender, EventArgs e)
        {
            try
            {
                if (Cat != null)
                {
                    // A single rectangle drag returns all enclosed elements at once, so no loop is
                    // needed.
                    var r = uidoc.Selection.PickElementsByRectangle(new SF(), "Select Element(s) then Press Esc").ToList();
                    PIDS.AddRange(r);
                }
                else
                {
                    var r = uidoc.Selection.PickElementsByRectangle("Select Element(s) then Press Esc").ToList();
                    PIDS.AddRange(r);
                }
            }
            catch (Exception)
            {}
            Cat = null;
            Close();
        }

        private void button5_Click(object sender, EventArgs e)
        {
            // Takes whatever is already selected in the active document.
            var r = uidoc.Selection.GetElementIds().Select(x => doc.GetElement(x)).ToList();
            if (Cat != null)
            {
                // Applies the same name comparison that SF uses for picks.
                var r1 = r.Where(x => x.Category.Name == Cat).ToList();
                PIDS.AddRange(r1);
            }
            else
            {
                PIDS.AddRange(r);
            }
            Cat = null;
            Close();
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
            var resources = new ComponentResourceManager(typeof(PSelect));
            button2 = new Button();
            comboBox1 = new ComboBox();
            label1 = new Label();
            button3 = new Button();
            button1 = new Button();
            checkBox1 = new CheckBox();
            button4 = new Button();
            button5 = new Button();
            SuspendLayout();
            button2.Location = new System.Drawing.Point(124, 6);
            button2.Name = "button2";
            button2.Size = new System.Drawing.Size(75, 23);
            button2.TabIndex = 3;
            button2.Text = "Close";
            button2.UseVisualStyleBackColor = true;
            button2.Click += new EventHandler(button2_Click);
            comboBox1.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBox1.Enabled = false;
            comboBox1.FormattingEnabled = true;
            comboBox1.Location = new System.Drawing.Point(4, 32);
            comboBox1.Name = "comboBox1";
            comboBox1.Size = new System.Drawing.Size(195, 21);
            comboBox1.Sorted = true;
            comboBox1.TabIndex = 4;
            comboBox1.SelectedIndexChanged += new EventHandler(comboBox1_SelectedIndexChanged);
            label1.AutoSize = true;
            label1.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            label1.Location = new System.Drawing.Point(23, 9);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(95, 16);
            label1.TabIndex = 9;
            label1.Text = "Category Name";
            button3.Location = new System.Drawing.Point(4, 59);
            button3.Name = "button3";
            button3.Size = new System.Drawing.Size(195, 23);
            button3.TabIndex = 23;
            button3.Text = "Select Model Elements";
            button3.UseVisualStyleBackColor = true;
            button3.Click += new EventHandler(button3_Click);
            button1.Location = new System.Drawing.Point(4, 148);
            button1.Name = "button1";
            button1.Size = new System.Drawing.Size(195, 23);
            button1.TabIndex = 26;
            button1.Text = "Select Model LinkedElements";
            button1.UseVisualStyleBackColor = true;
            button1.Click += new EventHandler(button1_Click);
            checkBox1.AutoSize = true;
            checkBox1.Location = new System.Drawing.Point(5, 12);
            checkBox1.Name = "checkBox1";
            checkBox1.Size = new System.Drawing.Size(15, 14);
            checkBox1.TabIndex = 18;
            checkBox1.UseVisualStyleBackColor = true;
            checkBox1.CheckedChanged += new EventHandler(checkBox1_CheckedChanged);
            button4.Location = new System.Drawing.Point(5, 88);
            button4.Name = "button4";
            button4.Size = new System.Drawing.Size(195, 23);
            button4.TabIndex = 27;
            button4.Text = "Select Model Elements (Rectangle)";
            button4.UseVisualStyleBackColor = true;
            button4.Click += new EventHandler(button4_Click);
            button5.Location = new System.Drawing.Point(5, 117);
            button5.Name = "button5";
            button5.Size = new System.Drawing.Size(195, 23);
            button5.TabIndex = 28;
            button5.Text = "Get Select Model Elements";
            button5.UseVisualStyleBackColor = true;
            button5.Click += new EventHandler(button5_Click);
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(214, 184);
            ControlBox = false;
            Controls.Add(button5);
            Controls.Add(button4);
            Controls.Add(button1);
            Controls.Add(button3);
            Controls.Add(checkBox1);
            Controls.Add(label1);
            Controls.Add(comboBox1);
            Controls.Add(button2);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
            MaximizeBox = false;
            Name = "PSelect";
            Text = "Selection Filter";
            ResumeLayout(false);
            PerformLayout();
        }
    }

    /// <summary>
    /// Acts as the pick filter, comparing each element's category name with PSelect.Cat at the time
    /// of the pick, so Cat must be set before picking starts.
    /// </summary>
    public class SF : ISelectionFilter
    {
        public bool AllowElement(Element elem)
        {
            if (elem.Category.Name == PSelect.Cat)
            {
                return true;
            }
            return false;
        }

        public bool AllowReference(Reference reference, Autodesk.Revit.DB.XYZ position)
        {
            // Rejecting every reference allows whole elements only.
            return false;
        }
    }
}
