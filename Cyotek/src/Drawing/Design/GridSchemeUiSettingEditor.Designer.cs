using System;
using System.Windows.Forms;
using Cyotek.Windows.Forms;
using Cyotek.Windows.Forms.IndirectUi;
using Cyotek.Windows.Forms.IndirectUi.Editors;

namespace Cyotek.Drawing.Design
{
    partial class GridSchemeUiSettingEditor
    {
        #region Fields

        private GridSchemeUiSetting _setting;

        #endregion

        #region Instance Methods

        private void HandleGridChanged(object sender, EventArgs e)
        {
            this.UpdateSetting();

            if (this.Setting != null)
            {
                this.OnSettingChanged(e);
            }
        }

        private void HandleSchemeChanged(object sender, EventArgs e)
        {
            this.UpdateSetting();

            if (this.Setting != null)
            {
                this.OnSettingChanged(e);
            }
        }

        #endregion

        #region Overrides

        public override void Attach(UiSetting setting)
        {
            _setting = (GridSchemeUiSetting)setting;

            this.comboBoxModern2.PopulateFromEnum(typeof(ImageBoxGridScale));

            this.comboBoxModern1.BeginUpdate();

            this.comboBoxModern1.Items.Clear();

            foreach (GridScheme scheme in GridSchemeCollection.Default)
            {
                this.comboBoxModern1.Items.Add(new ImageComboItem(scheme.Name)
                                               {
                                                   Key = scheme.Name
                                               });
            }
            this.comboBoxModern1.EndUpdate();

            this.comboBoxModern1.SelectedItem = this.comboBoxModern1.FindItemByKey(_setting.SchemeName);
            this.comboBoxModern2.SelectedItem = this.comboBoxModern2.FindItemByTag(_setting.GridSize);

            base.Attach(setting);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);

            try
            {
                int spacing;

                spacing = this.label1.Left;
                this.imageBox1.Width = this.ClientSize.Width - (this.comboBoxModern2.Right + (spacing * 4) + spacing);

                this.imageBox1.Left = this.comboBoxModern2.Right + (spacing * 4);
            }
            catch
            {
                // don't care
            }
        }

        private void UpdateSetting()
        {
            if (this.comboBoxModern2.SelectedIndex != -1 && this.comboBoxModern1.SelectedIndex != -1)
            {
                GridScheme scheme;

                scheme = GridSchemeCollection.Default[((ImageComboItem)this.comboBoxModern1.SelectedItem).Key];

                this.imageBox1.BeginUpdate();
                this.imageBox1.GridScale = (ImageBoxGridScale)((ImageComboItem)this.comboBoxModern2.SelectedItem).Tag;
                this.imageBox1.GridColor = scheme.Color1;
                this.imageBox1.GridColorAlternate = scheme.Color2;
                this.imageBox1.EndUpdate();

                if (_setting != null)
                {
                    _setting.GridSize = this.imageBox1.GridScale;
                    _setting.SchemeName = scheme.Name;
                }
            }
        }

        #endregion
    }
}
