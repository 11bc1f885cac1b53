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

        private Label gridSizeLabel;

        private Cyotek.Windows.Forms.ImageBox previewImageBox;

        private Cyotek.Windows.Forms.ImageComboBox gridSizeComboBox;

        private Cyotek.Windows.Forms.ImageComboBox schemeComboBox;

        private System.Windows.Forms.Label schemeLabel;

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
            this.schemeComboBox = new Cyotek.Windows.Forms.ImageComboBox();
            this.schemeLabel = new System.Windows.Forms.Label();
            this.gridSizeLabel = new Label();
            this.gridSizeComboBox = new Cyotek.Windows.Forms.ImageComboBox();
            this.previewImageBox = new ImageBox();

            this.SuspendLayout();

            // 
            // schemeComboBox
            // 
            this.schemeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.schemeComboBox.FormattingEnabled = true;
            this.schemeComboBox.ItemHeight = 17;
            this.schemeComboBox.Location = new System.Drawing.Point(62, 30);
            this.schemeComboBox.Name = "schemeComboBox";
            this.schemeComboBox.Size = new System.Drawing.Size(136, 23);
            this.schemeComboBox.TabIndex = 3;
            this.schemeComboBox.SelectedIndexChanged += new System.EventHandler(this.HandleSchemeChanged);
            // 
            // schemeLabel
            // 
            this.schemeLabel.AutoSize = true;
            this.schemeLabel.Location = new System.Drawing.Point(4, 33);
            this.schemeLabel.Name = "schemeLabel";
            this.schemeLabel.Size = new System.Drawing.Size(49, 13);
            this.schemeLabel.TabIndex = 2;
            this.schemeLabel.Text = "Colours:";
            // 
            // gridSizeLabel
            // 
            this.gridSizeLabel.AutoSize = true;
            this.gridSizeLabel.Location = new Point(4, 6);
            this.gridSizeLabel.Name = "gridSizeLabel";
            this.gridSizeLabel.Size = new Size(52, 13);
            this.gridSizeLabel.TabIndex = 0;
            this.gridSizeLabel.Text = "Grid Size:";

            // 
            // gridSizeComboBox
            // 
            this.gridSizeComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.gridSizeComboBox.FormattingEnabled = true;
            this.gridSizeComboBox.ItemHeight = 17;
            this.gridSizeComboBox.Location = new Point(62, 3);
            this.gridSizeComboBox.Name = "gridSizeComboBox";
            this.gridSizeComboBox.Size = new Size(136, 23);
            this.gridSizeComboBox.TabIndex = 1;
            this.gridSizeComboBox.SelectedIndexChanged += new System.EventHandler(this.HandleGridChanged);
            // 
            // previewImageBox
            // 
            this.previewImageBox.Location = new Point(204, 3);
            this.previewImageBox.Size = new Size(100, 47);
            this.previewImageBox.Name = "previewImageBox";
            this.previewImageBox.TabIndex = 5;
            // 
            // GridSchemeUiSettingEditor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.schemeComboBox);
            this.Controls.Add(this.previewImageBox);
            this.Controls.Add(this.schemeLabel);
            this.Controls.Add(this.gridSizeComboBox);
            this.Controls.Add(this.gridSizeLabel);
            this.Name = "GridSchemeUiSettingEditor";
            this.Size = new System.Drawing.Size(314, 57);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
