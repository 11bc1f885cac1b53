/*
 * Assembles the settings pages as a UiSettingGroupPageCollection, in the order general, display,
 * fonts, sounds and temporary files. Most pages wrap a single ready-made settings group, or three
 * for the general page. The display page is built here from individual settings, seeded with
 * values read from the current SpriterAppSettings.
 */
using System.Drawing.Drawing2D;
using Cyotek.ApplicationServices;
using Cyotek.ApplicationServices.Windows.Forms.Settings;
using Cyotek.Drawing.Design;
using Cyotek.Spriter.ApplicationServices;
using Cyotek.Windows.Forms.IndirectUi;

namespace Cyotek.Spriter.Client
{
  internal static class SettingsPages
  {
    #region Static Methods

    /// <summary>
    /// Startup.InitializeServices calls this once and registers the returned collection as a
    /// service. The pages are added in the order of the calls below.
    /// </summary>
    internal static UiSettingGroupPageCollection CreateSettingsPages()
    {
      UiSettingGroupPageCollection pages;

      pages = new UiSettingGroupPageCollection();

      pages.Add(CreateGeneralPage());
      pages.Add(CreateDisplayPage());
      pages.Add(CreateFontsPage());
      pages.Add(CreateSoundsPage());
      pages.Add(CreateTemporaryFilesPage());

      return pages;
    }

    private static UiSettingGroupPage CreateTemporaryFilesPage()
    {
      UiSettingGroupPage page;

      page = new UiSettingGroupPage(StringLookup.eb(28084));
      page.Groups.Add(new TemporaryFileSettingsGroup());

      return page;
    }

    private static UiSettingGroupPage CreateFontsPage()
    {
      UiSettingGroupPage page;

      page = new UiSettingGroupPage(StringLookup.eb(28310));
      page.Groups.Add(new FontSettingsGroup());

      return page;
    }

    private static UiSettingGroupPage CreateDisplayPage()
    {
      SpriterAppSettings settings;
      UiSettingGroupPage page;
      UiSettingGroup group;

      // The cast requires ServiceManager.Current.Settings to be a SpriterAppSettings, matching the
      // type Main passes to ServicesApplication.Initialize; any other type throws
      // InvalidCastException. The color, width and interpolation values are read from it when this
      // page is built.
      settings = (SpriterAppSettings)ServiceManager.Current.Settings;
      page = new UiSettingGroupPage(StringLookup.eb(28313));

      group = new UiSettingGroup(StringLookup.eb(28298), StringLookup.eb(28401));
      group.Settings.Add(new ColorUiSetting
      {
        Name = StringLookup.eb(28408),
        Text = StringLookup.eb(28399),
        Value = settings.HighlightColor
      });
      group.Settings.Add(new ColorUiSetting
      {
        Name = StringLookup.eb(28377),
        Text = StringLookup.eb(28360),
        Value = settings.SelectionColor
      });
      // Minimum and Maximum limit the selection width to the range 0 to 10 inclusive.
      group.Settings.Add(new IntegerUiSetting
      {
        Name = StringLookup.eb(26938),
        Text = StringLookup.eb(26921),
        Value = settings.SelectionWidth,
        Minimum = 0,
        Maximum = 10
      });
      page.Groups.Add(group);

      group = new UiSettingGroup(StringLookup.eb(26907), StringLookup.eb(26888));
      // The grid scheme setting only has its Name set; no Text or Value is taken from the settings
      // here.
      group.Settings.Add(new GridSchemeUiSetting
      {
        Name = StringLookup.eb(27005)
      });
      page.Groups.Add(group);

      group = new UiSettingGroup(StringLookup.eb(26976), StringLookup.eb(26990));
      // The setting is typed by the GDI+ InterpolationMode enumeration from
      // System.Drawing.Drawing2D and starts at the stored interpolation mode.
      group.Settings.Add(new EnumUiSetting<InterpolationMode>
      {
        Name = StringLookup.eb(26964),
        Text = StringLookup.eb(26950),
        Value = settings.InterpolationMode
      });
      page.Groups.Add(group);

      return page;
    }

    private static UiSettingGroupPage CreateGeneralPage()
    {
      UiSettingGroupPage page;

      page = new UiSettingGroupPage(StringLookup.eb(27059));
      page.Groups.Add(new StartupSettingsGroup());
      page.Groups.Add(new BackupSettingsGroup());
      page.Groups.Add(new UpdateCheckSettingsGroup());

      return page;
    }

    private static UiSettingGroupPage CreateSoundsPage()
    {
      UiSettingGroupPage page;

      page = new UiSettingGroupPage(StringLookup.eb(27067));
      page.Groups.Add(new SoundSettingsGroup());

      return page;
    }
    #endregion
  }
}
