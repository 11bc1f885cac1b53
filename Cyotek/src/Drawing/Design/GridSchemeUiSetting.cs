/*
 * Keeps a grid colour scheme name and a grid size, loading each lazily from the default settings
 * store on first read and caching it. The constructor installs OnSaveSetting as the save action,
 * which writes both values back under the same keys the getters read.
 */
using System;
using Cyotek.Windows.Forms;
using Cyotek.Windows.Forms.IndirectUi;

namespace Cyotek.Drawing.Design
{
    public class GridSchemeUiSetting : UiSetting
    {
        private const string GridSchemeKey = "GridScheme";

        private const string GridSizeKey = "GridSize";

        private ImageBoxGridScale? _gridSize;

        private string _schemeName;

        public GridSchemeUiSetting()
        {
            this.SaveSettingAction = this.OnSaveSetting;
        }

        public override Type EditorType => typeof(GridSchemeUiSettingEditor);

        public virtual ImageBoxGridScale GridSize
        {
            get
            {
                ImageBoxGridScale result;

                if (!_gridSize.HasValue)
                {
                    // A missing key yields "Large"; a stored string that does not parse falls back
                    // to Medium. Either result is cached, so the store is read only once.
                    if (!EnumExtensions.TryParse(SettingsKey.DefaultSettings.GetString(GridSizeKey, "Large"), out result))
                    {
                        result = ImageBoxGridScale.Medium;
                    }

                    _gridSize = result;
                }

                return _gridSize.Value;
            }
            set => _gridSize = value;
        }

        public virtual string SchemeName
        {
            get
            {
                // An empty name counts as unset, so assigning an empty string makes the next read
                // reload from the store.
                if (string.IsNullOrEmpty(_schemeName))
                {
                    _schemeName = SettingsKey.DefaultSettings.GetString(GridSchemeKey, "White");
                }

                return _schemeName;
            }
            set => _schemeName = value;
        }

        private void OnSaveSetting(UiSetting obj)
        {
            SettingsKey.DefaultSettings.SaveSetting(GridSchemeKey, this.SchemeName);
            SettingsKey.DefaultSettings.SaveSetting(GridSizeKey, this.GridSize);
        }
    }
}
