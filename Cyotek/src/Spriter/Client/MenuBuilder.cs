/*
 * Builds the application's menus from commands already held by the command manager. Each item is
 * found by looking up a command's type, so every command type named here must be registered before
 * these methods run; Startup does that before calling CreateMainMenu. CreateMainMenu adds the
 * File, Edit, Project, View and Tools menus, then the help menu from CommandBars, then the context
 * menus. Each private builder fills one menu and shares no state beyond the two services it is
 * passed.
 */
using System.Windows.Forms;
using Cyotek.ApplicationServices;
using Cyotek.ApplicationServices.Commands;
using Cyotek.ApplicationServices.Windows.Forms;
using Cyotek.ApplicationServices.Windows.Forms.Commands;
using Cyotek.Spriter.Ui.Commands;

namespace Cyotek.Spriter.Client
{
  internal static class MenuBuilder
  {
    #region Static Methods

    /// <summary>
    /// Fetches the command manager and context menu collection once and passes them to each
    /// builder, which adds five context menus. CreateMainMenu already calls this, so calling it
    /// separately as well would run every menus.Add call a second time.
    /// </summary>
    public static void CreateContextMenus()
    {
      ICommandManager commands;
      IMenuCollection menus;

      // Both services are read from ServiceManager.Current, so the service manager and its
      // application must already be set up when this runs.
      commands = ServiceManager.Current.CommandManager;
      menus = ServiceManager.Current.Application.ContextMenus;

      CreateFilesContextMenu(menus, commands);
      CreateWatchedFoldersContextMenu(menus, commands);
      CreateProjectContextMenu(menus, commands);

      CreateTextContextMenu(menus, commands);
      CreateEffectsContextMenu(menus, commands);
    }

    /// <summary>
    /// The top-level menus are added in the order of these calls, with the help menu after Tools
    /// and the context menus built last.
    /// </summary>
    public static void CreateMainMenu()
    {
      ICommandManager commands;
      IMenu mainMenu;

      commands = ServiceManager.Current.CommandManager;
      mainMenu = ServiceManager.Current.Application.MainMenu;

      CreateFileMenu(mainMenu, commands);
      CreateEditMenu(mainMenu, commands);
      CreateProjectMenu(mainMenu, commands);
      CreateViewMenu(mainMenu, commands);
      CreateToolsMenu(mainMenu, commands);

      // The help menu comes from the shared CommandBars helper rather than a builder in this
      // class, so its items are not defined here.
      CommandBars.CreateHelpMenu();

      CreateContextMenus();
    }

    /// <summary>
    /// Uses the same commands[typeof(...)] lookups as the Edit menu, so these items and their Edit
    /// menu counterparts resolve to whatever command the manager holds for each type.
    /// </summary>
    private static void CreateTextContextMenu(IMenuCollection menus, ICommandManager commands)
    {
      IMenu menu;

      menu = menus.Add(StringLookup.eb(27976));
      menu.AddMenuItem(commands[typeof(EditCopyCommand)]);
      menu.AddSeparator();
      menu.AddMenuItem(commands[typeof(EditSelectAllCommand)]);
    }

    private static void CreateEditMenu(IMenu parent, ICommandManager commands)
    {
      IMenu menu;

      // AddMenu on a parent menu takes two looked-up strings, while menus.Add for context menus
      // takes one.
      menu = parent.AddMenu(StringLookup.eb(28139), StringLookup.eb(28112));
      menu.AddMenuItem(commands[typeof(EditCutCommand)]);
      menu.AddMenuItem(commands[typeof(EditCopyCommand)]);
      menu.AddMenuItem(commands[typeof(EditPasteCommand)]);
      menu.AddMenuItem(commands[typeof(EditDeleteCommand)]);
      menu.AddSeparator();
      menu.AddMenuItem(commands[typeof(EditSelectAllCommand)]);
      menu.AddMenuItem(commands[typeof(EditClearSelectionCommand)]);
      menu.AddSeparator();
      menu.AddMenuItem(commands[typeof(RefreshCommand)]);
    }

    private static void CreateEffectsContextMenu(IMenuCollection menus, ICommandManager commands)
    {
      IMenu menu;

      menu = menus.Add(StringLookup.eb(28126));
      menu.AddMenuItem(commands[typeof(AddEffectCommand)]);
      // EditDeleteCommand also appears in the Edit menu and in the watched folders and project
      // context menus, so one command type serves deletion in each place.
      menu.AddMenuItem(commands[typeof(EditDeleteCommand)]);
      menu.AddSeparator();
      menu.AddMenuItem(commands[typeof(DuplicateEffectCommand)]);
      menu.AddSeparator();
      menu.AddMenuItem(commands[typeof(ViewEffectPropertiesCommand)]);
    }

    private static void CreateFileMenu(IMenu parent, ICommandManager commands)
    {
      IMenu menu;

      menu = parent.AddMenu(StringLookup.eb(27702), StringLookup.eb(27699));
      menu.AddMenuItem(commands[typeof(NewFileCommand)]);
      menu.AddMenuItem(commands[typeof(OpenFileCommand)]);
      menu.AddSeparator();
      menu.AddMenuItem(commands[typeof(SaveFileCommand)]);
      menu.AddMenuItem(commands[typeof(SaveFileAsCommand)]);
      menu.AddSeparator();
      // Recent files use a custom MruCommandToolStripMenuItem built around the same
      // RecentFilesCommand. The cast throws InvalidCastException if the manager's entry for that
      // type is not a RecentFilesCommand. Keys.None is passed as the key argument.
      menu.AddMenuItem(commands[typeof(RecentFilesCommand)], Keys.None, new MruCommandToolStripMenuItem((RecentFilesCommand)commands[typeof(RecentFilesCommand)]));
      menu.AddSeparator();
      menu.AddMenuItem(commands[typeof(ExitCommand)]);
    }

    private static void CreateWatchedFoldersContextMenu(IMenuCollection menus, ICommandManager commands)
    {
      IMenu menu;

      menu = menus.Add(StringLookup.eb(27660));
      menu.AddMenuItem(commands[typeof(AddWatchedFolderCommand)]);
      menu.AddSeparator();
      menu.AddMenuItem(commands[typeof(EditDeleteCommand)]);
    }

    private static void CreateProjectContextMenu(IMenuCollection menus, ICommandManager commands)
    {
      IMenu menu;

      // Combines the add commands from the Project menu with copy, duplicate, delete and image
      // properties, so changes to the Project menu's add items may need matching changes here.
      menu = menus.Add(StringLookup.eb(27745));
      menu.AddMenuItem(commands[typeof(EditCopyCommand)]);
      menu.AddSeparator();
      menu.AddMenuItem(commands[typeof(AddImageFileCommand)]);
      menu.AddMenuItem(commands[typeof(AddWatchedFolderCommand)]);
      menu.AddMenuItem(commands[typeof(AddEffectCommand)]);
      menu.AddSeparator();
      menu.AddMenuItem(commands[typeof(DuplicateEffectCommand)]);
      menu.AddSeparator();
      menu.AddMenuItem(commands[typeof(EditDeleteCommand)]);
      menu.AddSeparator();
      menu.AddMenuItem(commands[typeof(ViewImagePropertiesCommand)]);
    }

    private static void CreateProjectMenu(IMenu parent, ICommandManager commands)
    {
      IMenu menu;

      menu = parent.AddMenu(StringLookup.eb(27741), StringLookup.eb(27724));
      menu.AddMenuItem(commands[typeof(AddImageFileCommand)]);
      menu.AddMenuItem(commands[typeof(AddWatchedFolderCommand)]);
      menu.AddMenuItem(commands[typeof(AddEffectCommand)]);
      menu.AddSeparator();
      menu.AddMenuItem(commands[typeof(CssTemplateEditorCommand)]);
      menu.AddMenuItem(commands[typeof(HtmlTemplateEditorCommand)]);
      menu.AddSeparator();
      menu.AddMenuItem(commands[typeof(ExportSpriteCommand)]);
      menu.AddSeparator();
      menu.AddMenuItem(commands[typeof(ExportCommand)]);
    }

    private static void CreateFilesContextMenu(IMenuCollection menus, ICommandManager commands)
    {
      IMenu menu;

      // Unlike the project context menu, this one offers AddImageFolderCommand, and it removes
      // items through RemoveSelectedImageFilesCommand rather than EditDeleteCommand.
      menu = menus.Add(StringLookup.eb(27827));
      menu.AddMenuItem(commands[typeof(EditCopyCommand)]);
      menu.AddSeparator();
      menu.AddMenuItem(commands[typeof(AddImageFileCommand)]);
      menu.AddMenuItem(commands[typeof(AddImageFolderCommand)]);
      menu.AddSeparator();
      menu.AddMenuItem(commands[typeof(RemoveSelectedImageFilesCommand)]);
      menu.AddSeparator();
      menu.AddMenuItem(commands[typeof(ViewImagePropertiesCommand)]);
    }

    private static void CreateToolsMenu(IMenu parent, ICommandManager commands)
    {
      IMenu menu;

      menu = parent.AddMenu(StringLookup.eb(27819), StringLookup.eb(27783));
      menu.AddMenuItem(commands[typeof(AddinManagerCommand)]);
      // This item is given a null command and relies on ExternalToolCommandToolStripMenuItem. It
      // sits between the add-in manager and the external tools configuration entry.
      menu.AddMenuItem(null, Keys.None, new ExternalToolCommandToolStripMenuItem());
      menu.AddMenuItem(commands[typeof(ExternalToolsConfigurationCommand)]);
      menu.AddSeparator();
      menu.AddMenuItem(commands[typeof(ViewOptimizationProfilesCommand)]);
      menu.AddSeparator();
      menu.AddMenuItem(commands[typeof(ToolsOptionsCommand)]);
    }

    private static void CreateViewMenu(IMenu parent, ICommandManager commands)
    {
      IMenu menu;

      menu = parent.AddMenu(StringLookup.eb(27790), StringLookup.eb(27787));
      // Toggle items go through AddToggleMenu rather than AddMenuItem. Three display toggles come
      // first, and StatusBarToggleCommand further down uses the same call.
      menu.AddToggleMenu(commands[typeof(ShowPixelGridCommand)]);
      menu.AddToggleMenu(commands[typeof(ShowImageNumbersCommand)]);
      menu.AddToggleMenu(commands[typeof(ShowImageNamesCommand)]);
      menu.AddSeparator();
      menu.AddMenuItem(commands[typeof(ViewSpriteCommand)]);
      menu.AddMenuItem(commands[typeof(ViewCssCommand)]);
      menu.AddMenuItem(commands[typeof(ViewPreviewCommand)]);
      menu.AddSeparator();
      menu.AddMenuItem(commands[typeof(ViewProjectPropertiesCommand)]);
      menu.AddMenuItem(commands[typeof(ViewFileListCommand)]);
      menu.AddMenuItem(commands[typeof(ViewFoldersListCommand)]);
      menu.AddMenuItem(commands[typeof(ViewCustomFieldsCommand)]);
      menu.AddMenuItem(commands[typeof(ViewCssOptionsCommand)]);
      menu.AddMenuItem(commands[typeof(ViewEffectsCommand)]);
      menu.AddMenuItem(commands[typeof(ViewCommentsCommand)]);
      menu.AddSeparator();
      menu.AddMenu(StringLookup.eb(27889), StringLookup.eb(27898));
      menu.AddToggleMenu(commands[typeof(StatusBarToggleCommand)]);
      menu.AddSeparator();
      // Like the recent files entry, the theme entry pairs its command with a custom
      // ToolStripMenuItem subclass and passes Keys.None.
      menu.AddMenuItem(commands[typeof(ThemeCommand)], Keys.None, new ThemeCommandToolStripMenuItem());
    }
    #endregion
  }
}
