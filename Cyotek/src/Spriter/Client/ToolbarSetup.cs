/*
 * Fills the application's toolbars and status bar, taking each command instance from the shared
 * command manager by its type. BuildToolbars gets the command manager and toolbar collection from
 * ServiceManager.Current once and hands them to each builder. The toolbars are added in Main,
 * Project, View order, and the status bar then gets three labels.
 */
using Cyotek.ApplicationServices;
using Cyotek.ApplicationServices.Commands;
using Cyotek.ApplicationServices.Windows.Forms.Commands;
using Cyotek.Spriter.Client.Properties;
using Cyotek.Spriter.Ui.Commands;

namespace Cyotek.Spriter.Client
{
    using Resources = Cyotek.Spriter.Client.Properties.Resources;

    internal static class ToolbarSetup
    {
        public static void BuildToolbars()
        {
            ICommandManager commands;
            IToolbarCollection toolbars;

            commands = ServiceManager.Current.CommandManager;

            toolbars = ServiceManager.Current.Application.Toolbars;
            CreateFileToolbar(toolbars, commands);
            CreateProjectToolbar(toolbars, commands);
            CreateViewToolbar(toolbars, commands);

            CreateStatusBar(ServiceManager.Current.Application.StatusBar);
        }

        private static void CreateFileToolbar(IToolbarCollection toolbars, ICommandManager commands)
        {
            IToolbar toolbar;

            toolbar = toolbars.Add("Main");
            toolbar.AddButton(commands[typeof(NewFileCommand)]);
            toolbar.AddButton(commands[typeof(OpenFileCommand)]);
            toolbar.AddButton(commands[typeof(SaveFileCommand)]);
            // The separator splits the file commands from the editing commands on the same
            // toolbar.
            toolbar.AddSeparator();
            toolbar.AddButton(commands[typeof(EditCutCommand)]);
            toolbar.AddButton(commands[typeof(EditCopyCommand)]);
            toolbar.AddButton(commands[typeof(EditPasteCommand)]);
            toolbar.AddButton(commands[typeof(EditDeleteCommand)]);
        }

        private static void CreateProjectToolbar(IToolbarCollection toolbars, ICommandManager commands)
        {
            IToolbar toolbar;

            toolbar = toolbars.Add("Project");
            toolbar.AddButton(commands[typeof(AddImageFileCommand)]);
            toolbar.AddButton(commands[typeof(AddWatchedFolderCommand)]);
            // The split button needs a list command, so the lookup is cast to IListCommand. That
            // cast throws InvalidCastException if the command registered for AddEffectCommand does
            // not implement the interface.
            toolbar.AddSplitButton((IListCommand)commands[typeof(AddEffectCommand)]);
            toolbar.AddSeparator();
            toolbar.AddButton(commands[typeof(ExportSpriteCommand)]);
            toolbar.AddButton(commands[typeof(ExportCommand)]);
        }

        private static void CreateViewToolbar(IToolbarCollection toolbars, ICommandManager commands)
        {
            IToolbar toolbar;

            toolbar = toolbars.Add("View");
            // These three commands are added as toggle buttons, unlike the plain buttons on the
            // other toolbars.
            toolbar.AddToggleButton(commands[typeof(ShowPixelGridCommand)]);
            toolbar.AddToggleButton(commands[typeof(ShowImageNumbersCommand)]);
            toolbar.AddToggleButton(commands[typeof(ShowImageNamesCommand)]);
        }

        private static void CreateStatusBar(IToolbar toolbar)
        {
            // Each label gets a format pattern with placeholders, two for the size entries and one
            // for the export entry, plus an empty string and an icon from the project resources.
            toolbar.AddLabel("Image Size: {0} x {1}", string.Empty, Resources.ImageSizeIcon);
            toolbar.AddLabel("Sprite Size: {0} x {1}", string.Empty, Resources.OutputSizeIcon);
            toolbar.AddLabel("Next Export: {0}", string.Empty, Resources.NextExportIcon);
        }
    }
}
