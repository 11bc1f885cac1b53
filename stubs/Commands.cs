// Stand-in for the maker's generic application commands, their menu items and the dialogs they
// show (options, external tools, add-ins, about).
using System;
using System.Linq;
using System.Windows.Forms;
using Cyotek.ApplicationServices.Commands;
using Cyotek.Windows.Forms.IndirectUi;
using Cyotek.Windows.Forms.IndirectUi.Editors;

namespace Cyotek.ApplicationServices.Windows.Forms.Commands
{
  public class NewFileCommand : Command
  {
    public NewFileCommand() : base("&New") { }

    public override void Execute() => Form.NewFile();
  }

  public class OpenFileCommand : Command
  {
    private readonly string _title, _filter, _extension;

    public OpenFileCommand(string title, string filter, string extension)
      : base("&Open...")
    {
      _title = title;
      _filter = filter;
      _extension = extension;
    }

    public override void Execute()
    {
      using (OpenFileDialog dialog = new OpenFileDialog { Title = _title, Filter = _filter, DefaultExt = _extension })
      {
        if (dialog.ShowDialog(Form) == DialogResult.OK)
        {
          Form.OpenFile(dialog.FileName);
        }
      }
    }
  }

  public class SaveFileAsCommand : Command
  {
    private readonly string _title, _filter, _extension;

    public SaveFileAsCommand(string title, string filter, string extension)
      : this("Save &As...", title, filter, extension) { }

    protected SaveFileAsCommand(string text, string title, string filter, string extension)
      : base(text)
    {
      _title = title;
      _filter = filter;
      _extension = extension;
    }

    public override void Execute()
    {
      using (SaveFileDialog dialog = new SaveFileDialog { Title = _title, Filter = _filter, DefaultExt = _extension })
      {
        if (dialog.ShowDialog(Form) == DialogResult.OK)
        {
          Form.SaveFile(dialog.FileName);
        }
      }
    }
  }

  public class SaveFileCommand : SaveFileAsCommand
  {
    public SaveFileCommand(string title, string filter, string extension)
      : base("&Save", title, filter, extension) { }

    public override void Execute()
    {
      if (string.IsNullOrEmpty(Form.FileName))
      {
        base.Execute();
      }
      else
      {
        Form.SaveFile(Form.FileName);
      }
    }
  }

  public class RecentFilesCommand : Command
  {
    public RecentFilesCommand() : base("Recent &Files") { }

    public override void Execute() { }
  }

  public class ExitCommand : Command
  {
    public ExitCommand() : base("E&xit") { }

    public override void Execute() => Form.Close();
  }

  // A menu item whose entries are made again each time its menu opens.
  public abstract class ListToolStripMenuItem : ToolStripMenuItem
  {
    protected abstract void Fill();

    protected override void OnOwnerChanged(EventArgs e)
    {
      base.OnOwnerChanged(e);

      if (this.Owner is ToolStripDropDown owner)
      {
        owner.Opening += (sender, args) =>
        {
          this.DropDownItems.Clear();
          this.Fill();
        };
      }
    }
  }

  public class MruCommandToolStripMenuItem : ListToolStripMenuItem
  {
    public MruCommandToolStripMenuItem(RecentFilesCommand command) { }

    protected override void Fill()
    {
      foreach (string fileName in ServiceManager.Current.GetService<MostRecentlyUsed>().Files)
      {
        this.DropDownItems.Add(fileName, null, (sender, e) => ((ApplicationForm)ServiceManager.Current.Application).OpenFile(fileName));
      }
    }
  }

  public class EditCutCommand : Command
  {
    public EditCutCommand() : base("Cu&t") { }

    public override void Execute()
    {
      ActiveView?.Copy();
      ActiveView?.Delete();
    }
  }

  public class EditCopyCommand : Command
  {
    public EditCopyCommand() : base("&Copy") { }

    public override void Execute() => ActiveView?.Copy();
  }

  public class EditPasteCommand : Command
  {
    public EditPasteCommand() : base("&Paste") { }

    public override void Execute() { }
  }

  public class EditDeleteCommand : Command
  {
    public EditDeleteCommand() : base("&Delete") { }

    public override void Execute() => ActiveView?.Delete();
  }

  public class EditSelectAllCommand : Command
  {
    public EditSelectAllCommand() : base("Select &All") { }

    public override void Execute() => ActiveView?.SelectAll();
  }

  public class EditClearSelectionCommand : Command
  {
    public EditClearSelectionCommand() : base("C&lear Selection") { }

    public override void Execute() => ActiveView?.ClearSelection();
  }

  public class RefreshCommand : Command
  {
    public RefreshCommand() : base("&Refresh") { }

    public override void Execute() => ActiveView?.RefreshView();
  }

  public class StatusBarToggleCommand : ToggleCommand
  {
    public StatusBarToggleCommand() : base("&Status Bar", true) { }

    public override void Execute()
    {
      base.Execute();
      Form.StatusStrip.Visible = this.Checked;
    }
  }

  public class ThemeCommand : Command
  {
    public ThemeCommand() : base("T&heme") { }

    public override void Execute() { }
  }

  public class ThemeCommandToolStripMenuItem : ToolStripMenuItem
  {
    public ThemeCommandToolStripMenuItem()
    {
      this.DropDownItems.Add(new ToolStripMenuItem("Default") { Checked = true });
    }
  }

  public class AddinManagerCommand : Command
  {
    public AddinManagerCommand() : base("&Add-in Manager...") { }

    public override void Execute()
    {
      ListBox list = new ListBox();

      list.Items.AddRange(PluginManager.Assemblies.Select(a => a.FullName).ToArray());
      ContentDialog.Show(this.Text, list);
    }
  }

  public class ExternalToolsConfigurationCommand : Command
  {
    public ExternalToolsConfigurationCommand() : base("&External Tools...") { }

    // Lists the tools beside the selected tool's properties and the variables its initial directory
    // and arguments may use; a double-click adds a variable to the arguments.
    public override void Execute()
    {
      ExternalToolsCollection tools = ServiceManager.Current.GetService<ExternalToolsCollection>();
      SplitContainer panel = new SplitContainer();
      ListBox list = new ListBox { Dock = DockStyle.Fill };
      ListBox variables = new ListBox { Dock = DockStyle.Bottom };
      PropertyGrid grid = new PropertyGrid { Dock = DockStyle.Fill, ToolbarVisible = false };
      Button add = new Button { Text = "Add", Dock = DockStyle.Bottom };

      list.Items.AddRange(tools.ToArray());
      variables.Items.AddRange(tools.ArgumentVariables.Concat(tools.InitialDirectoryVariables).Select(v => v.Value).Distinct().ToArray());
      list.SelectedIndexChanged += (sender, e) => grid.SelectedObject = list.SelectedItem;
      add.Click += (sender, e) => list.SelectedIndex = list.Items.Add(new ExternalTool { Title = "Tool" });
      variables.DoubleClick += (sender, e) => ((ExternalTool)list.SelectedItem).Arguments += variables.SelectedItem;
      panel.Panel1.Controls.AddRange(new Control[] { list, add });
      panel.Panel2.Controls.AddRange(new Control[] { grid, variables });

      if (ContentDialog.Show(this.Text, panel) == DialogResult.OK)
      {
        tools.Clear();
        tools.AddRange(list.Items.Cast<ExternalTool>());
        tools.Save();
      }
    }
  }

  public class ExternalToolCommandToolStripMenuItem : ListToolStripMenuItem
  {
    public ExternalToolCommandToolStripMenuItem()
    {
      this.Text = "External &Tools";
    }

    protected override void Fill()
    {
      ExternalToolsCollection tools = ServiceManager.Current.GetService<ExternalToolsCollection>();

      foreach (ExternalTool tool in tools)
      {
        this.DropDownItems.Add(tool.Title, null, (sender, e) => tools.Run(tool));
      }
    }
  }

  public class ToolsOptionsCommand : Command
  {
    public ToolsOptionsCommand() : base("&Options...") { }

    // Shows a tab for each settings page; OK saves every setting and reloads the settings.
    public override void Execute()
    {
      UiSettingGroupPageCollection pages = ServiceManager.Current.GetService<UiSettingGroupPageCollection>();
      TabControl tabs = new TabControl();

      foreach (UiSettingGroupPage page in pages)
      {
        FlowLayoutPanel panel = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, WrapContents = false, AutoScroll = true };

        foreach (UiSettingGroup group in page.Groups)
        {
          panel.Controls.Add(new Label { Text = group.Text, AutoSize = true, Font = new System.Drawing.Font(panel.Font, System.Drawing.FontStyle.Bold) });

          foreach (UiSetting setting in group.Settings)
          {
            UiSettingEditor editor = (UiSettingEditor)Activator.CreateInstance(setting.EditorType);

            editor.Attach(setting);
            panel.Controls.Add(new Label { Text = setting.Text, AutoSize = true });
            panel.Controls.Add(editor);
          }
        }

        tabs.TabPages.Add(new TabPage(page.Text) { Controls = { panel } });
      }

      if (ContentDialog.Show(this.Text, tabs) == DialogResult.OK)
      {
        foreach (UiSetting setting in pages.SelectMany(p => p.Groups).SelectMany(g => g.Settings))
        {
          setting.SaveSettingAction(setting);
        }

        Form.ReloadSettings();
      }
    }
  }

  public class AboutCommand : Command
  {
    public AboutCommand() : base("&About...") { }

    public override void Execute() => MessageBox.Show(Form, ServicesApplication.Title + " " + Form.GetType().Assembly.GetName().Version, this.Text);
  }

  public static class CommandBars
  {
    public static void CreateHelpMenu() => ServiceManager.Current.Application.MainMenu.AddMenu("Help", "&Help").AddMenuItem(new AboutCommand());
  }
}
