/*
 * Starts the Spriter client. Main sets up registry-backed settings and single-instance handling,
 * then hands control to ServicesApplication.Initialize. InitializeServices is the callback that
 * sets paths, loads plugins and effects, and registers settings pages, commands and viewers before
 * building the menus and toolbars.
 */
using System;
using System.IO;
using Cyotek.ApplicationServices;
using Cyotek.ApplicationServices.Commands;
using Cyotek.ApplicationServices.ResourceManager;
using Cyotek.ApplicationServices.Windows.Forms;
using Cyotek.ApplicationServices.Windows.Forms.Commands;
using Cyotek.Spriter.ApplicationServices;
using Cyotek.Spriter.Resources;
using Cyotek.Spriter.Ui.Commands;
using Cyotek.Spriter.Ui.Views;
using Cyotek.Windows.Forms.IndirectUi;

namespace Cyotek.Spriter.Client
{
  /// <summary>
  /// Main application class for the Spriter Client UI.
  /// </summary>
  internal static class Startup
  {
    #region Static Methods

    private static void InitializeServices()
    {
      ICommandManager commands;
      IViewerManager viewers;
      ServiceManager serviceManager;

      // Presets and resources each get two roots that share one subfolder name: one under the
      // common settings folder and one under the startup path.
      PresetManager.PresetPath = Path.Combine(ApplicationEnvironment.CommonSettingsFolder, StringLookup.eb(27984));
      PresetManager.ApplicationPresetPath = Path.Combine(ApplicationEnvironment.StartupPath, StringLookup.eb(27984));
      ResourceManager.UserPath = Path.Combine(ApplicationEnvironment.CommonSettingsFolder, StringLookup.eb(28093));
      ResourceManager.ApplicationPath = Path.Combine(ApplicationEnvironment.StartupPath, StringLookup.eb(28093));

      // Plugin assemblies and effects are both given the same looked-up path.
      PluginManager.AddAssemblyPath(StringLookup.eb(28131));
      EffectsManager.All.Load(StringLookup.eb(28131));

      serviceManager = ServiceManager.Current;
      commands = serviceManager.GetService<ICommandManager>();
      viewers = serviceManager.GetService<IViewerManager>();
      serviceManager.AddService(SettingsPages.CreateSettingsPages());

      // These four file commands are added explicitly because their constructors need arguments: a
      // looked-up string plus the Spriter filter and extension. The assembly registrations that
      // follow cover the remaining commands.
      commands.Add(new NewFileCommand());
      commands.Add(new OpenFileCommand(StringLookup.eb(28078), SpriterStrings.Filter, SpriterStrings.Extension));
      commands.Add(new SaveFileCommand(StringLookup.eb(28051), SpriterStrings.Filter, SpriterStrings.Extension));
      commands.Add(new SaveFileAsCommand(StringLookup.eb(28051), SpriterStrings.Filter, SpriterStrings.Extension));
      commands.RegisterAssembly(typeof(NewFileCommand).Assembly);
      commands.RegisterAssembly(typeof(ViewCssCommand).Assembly);
      commands.RegisterAssembly(typeof(ToolsOptionsCommand).Assembly);
      commands.RegisterAssemblies();

      viewers.RegisterAssembly(typeof(FilesListProperties).Assembly);
      viewers.RegisterAssemblies();

      // Menus and toolbars come last because menus look up commands by type, which needs every
      // command registration above to be done first.
      MenuBuilder.CreateMainMenu();
      ToolbarSetup.BuildToolbars();
    }

    /// <summary>
    /// Windows Forms needs a single-threaded apartment on the UI thread for features such as the
    /// clipboard and drag and drop.
    /// </summary>
    [STAThread]
    private static void Main()
    {
      // Registry-backed settings become the default before any other setup runs.
      SettingsKey.DefaultSettings = new RegistrySettingsKey();

      ServicesApplication.InstallNativeSearchDirectory();

      if (!SingleInstance.dw())
      {
        SingleInstance.dy();
      }

      // Passes a new SpriterAppSettings, the type SettingsPages casts the current settings to.
      // InitializeServices is passed as a delegate rather than called here.
      ServicesApplication.Initialize(typeof(MainForm), StartupMode.SingleInstance, new SpriterAppSettings(), StringLookup.eb(28109), true, InitializeServices);
    }
    #endregion
  }
}
