using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Cyotek.Windows.Forms;
using Cyotek.Windows.Forms.IndirectUi.Editors;

namespace Cyotek.Drawing.Design
{
    public partial class GridSchemeUiSettingEditor : UiSettingEditor
    {
        #region Instance Fields

        private IContainer components;

        private Label label1;

        private Cyotek.Windows.Forms.ImageBox imageBox1;

        private Cyotek.Windows.Forms.ImageComboBox comboBoxModern2;

        private Cyotek.Windows.Forms.ImageComboBox comboBoxModern1;

        private System.Windows.Forms.Label label3;

        #endregion

        #region Constructors

        public GridSchemeUiSettingEditor()
        {
            this.InitializeComponent();
        }

        #endregion

        #region Instance Methods

        /// <summary>
        /// Grid size comes first in tab order, colours second, with the preview placed to the right
        /// of both.
        /// </summary>
        private void InitializeComponent()
        {
            // initialize controls
            this.comboBoxModern1 = new Cyotek.Windows.Forms.ImageComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.label1 = new Label();
            this.comboBoxModern2 = new Cyotek.Windows.Forms.ImageComboBox();
            this.imageBox1 = new ImageBox();

            this.SuspendLayout();

            // 
            // comboBoxModern1
            // 
            this.comboBoxModern1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxModern1.FormattingEnabled = true;
            this.comboBoxModern1.ItemHeight = 17;
            this.comboBoxModern1.Location = new System.Drawing.Point(62, 30);
            this.comboBoxModern1.Name = "comboBoxModern1";
            this.comboBoxModern1.Size = new System.Drawing.Size(136, 23);
            this.comboBoxModern1.TabIndex = 3;
            this.comboBoxModern1.SelectedIndexChanged += new System.EventHandler(this.HandleSchemeChanged);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(4, 33);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(49, 13);
            this.label3.TabIndex = 2;
            this.label3.Text = "Colours:";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new Point(4, 6);
            this.label1.Name = "label1";
            this.label1.Size = new Size(52, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Grid Size:";

            // 
            // comboBoxModern2
            // 
            this.comboBoxModern2.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBoxModern2.FormattingEnabled = true;
            this.comboBoxModern2.ItemHeight = 17;
            this.comboBoxModern2.Location = new Point(62, 3);
            this.comboBoxModern2.Name = "comboBoxModern2";
            this.comboBoxModern2.Size = new Size(136, 23);
            this.comboBoxModern2.TabIndex = 1;
            this.comboBoxModern2.SelectedIndexChanged += new System.EventHandler(this.HandleGridChanged);
            // 
            // imageBox1
            // 
            this.imageBox1.Location = new Point(204, 3);
            this.imageBox1.Size = new Size(100, 47);
            this.imageBox1.Name = "preview1";
            this.imageBox1.TabIndex = 5;
            // 
            // GridSchemeUiSettingEditor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.comboBoxModern1);
            this.Controls.Add(this.imageBox1);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.comboBoxModern2);
            this.Controls.Add(this.label1);
            this.Name = "GridSchemeUiSettingEditor";
            this.Size = new System.Drawing.Size(314, 57);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
