/*
 * The editor keeps a GridSchemeUiSetting in step with two drop-down lists and a preview image box.
 * Attach fills the size list from the ImageBoxGridScale values and the scheme list from the
 * default scheme collection, then selects the setting's current values. A selection change in
 * either list runs UpdateSetting, which redraws the preview and copies both choices into the
 * setting, and then raises the change. Resizing stretches the preview over the space right of the
 * size list.
 */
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

            // The change is reported only once the base class holds a setting, so selections made
            // during Attach update values without raising it.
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
            // Assigned before the lists are filled, so that UpdateSetting, reached through the
            // selection handlers, has a setting to write into.
            _setting = (GridSchemeUiSetting)setting;

            this.gridSizeComboBox.PopulateFromEnum(typeof(ImageBoxGridScale));

            this.schemeComboBox.BeginUpdate();

            this.schemeComboBox.Items.Clear();

            foreach (GridScheme scheme in GridSchemeCollection.Default)
            {
                // The key is the scheme name, which UpdateSetting later uses to look the scheme up
                // again.
                this.schemeComboBox.Items.Add(new ImageComboItem(scheme.Name)
                                              {
                                                  Key = scheme.Name
                                              });
            }
            this.schemeComboBox.EndUpdate();

            this.schemeComboBox.SelectedItem = this.schemeComboBox.FindItemByKey(_setting.SchemeName);
            this.gridSizeComboBox.SelectedItem = this.gridSizeComboBox.FindItemByTag(_setting.GridSize);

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

                spacing = this.gridSizeLabel.Left;
                // With the designer layout, spacing is 4 and the list ends at 198, so the preview
                // starts at 214 and a 314-wide client gives it width 96.
                this.previewImageBox.Width = this.ClientSize.Width - (this.gridSizeComboBox.Right + (spacing * 4) + spacing);

                this.previewImageBox.Left = this.gridSizeComboBox.Right + (spacing * 4);
            }
            catch
            {
                // don't care
            }
        }

        private void UpdateSetting()
        {
            // Nothing happens until both lists have a selection, so the first selection made in
            // Attach changes neither preview nor setting.
            if (this.gridSizeComboBox.SelectedIndex != -1 && this.schemeComboBox.SelectedIndex != -1)
            {
                GridScheme scheme;

                scheme = GridSchemeCollection.Default[((ImageComboItem)this.schemeComboBox.SelectedItem).Key];

                this.previewImageBox.BeginUpdate();
                this.previewImageBox.GridScale = (ImageBoxGridScale)((ImageComboItem)this.gridSizeComboBox.SelectedItem).Tag;
                this.previewImageBox.GridColor = scheme.Color1;
                this.previewImageBox.GridColorAlternate = scheme.Color2;
                this.previewImageBox.EndUpdate();

                if (_setting != null)
                {
                    _setting.GridSize = this.previewImageBox.GridScale;
                    _setting.SchemeName = scheme.Name;
                }
            }
        }

        #endregion
    }
}
