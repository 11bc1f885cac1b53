// Stand-in for the maker's indirect settings UI: settings, groups, pages, their editors, and the
// framework's own settings groups.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Cyotek.ApplicationServices;
using Cyotek.Windows.Forms.IndirectUi;
using Cyotek.Windows.Forms.IndirectUi.Editors;

namespace Cyotek.Windows.Forms.IndirectUi
{
  // A named value; by default it is saved to the default settings under its name.
  public class UiSetting
  {
    public UiSetting()
    {
      this.SaveSettingAction = setting => SettingsKey.DefaultSettings.SaveSetting(setting.Name, setting.Value);
    }

    public virtual Type EditorType => typeof(UiSettingEditor);

    public string Name { get; set; }

    public Action<UiSetting> SaveSettingAction { get; set; }

    public string Text { get; set; }

    public object Value { get; set; }
  }

  public class ColorUiSetting : UiSetting { }

  public class IntegerUiSetting : UiSetting
  {
    public override Type EditorType => typeof(IntegerUiSettingEditor);

    public int Maximum { get; set; }

    public int Minimum { get; set; }
  }

  public class EnumUiSetting<T> : UiSetting
  {
    public override Type EditorType => typeof(EnumUiSettingEditor);
  }

  public class UiSettingGroup
  {
    public UiSettingGroup(string name, string text)
    {
      this.Name = name;
      this.Text = text;
    }

    public string Name { get; }

    public List<UiSetting> Settings { get; } = new List<UiSetting>();

    public string Text { get; }
  }

  public class UiSettingGroupPage
  {
    public UiSettingGroupPage(string text)
    {
      this.Text = text;
    }

    public List<UiSettingGroup> Groups { get; } = new List<UiSettingGroup>();

    public string Text { get; }
  }

  public class UiSettingGroupPageCollection : List<UiSettingGroupPage> { }
}

namespace Cyotek.Windows.Forms.IndirectUi.Editors
{
  // Edits a setting's value as text through its type's converter; a value that does not convert
  // leaves the setting unchanged.
  public class UiSettingEditor : UserControl
  {
    public UiSettingEditor()
    {
      this.Size = new System.Drawing.Size(320, 24);
    }

    public event EventHandler SettingChanged;

    public UiSetting Setting { get; private set; }

    public virtual void Attach(UiSetting setting)
    {
      this.Setting = setting;

      if (this.GetType() == typeof(UiSettingEditor))
      {
        TypeConverter converter = TypeDescriptor.GetConverter(setting.Value);
        TextBox textBox = new TextBox { Dock = DockStyle.Fill, Text = converter.ConvertToInvariantString(setting.Value) };

        textBox.TextChanged += (sender, e) =>
        {
          try
          {
            setting.Value = converter.ConvertFromInvariantString(textBox.Text);
            this.OnSettingChanged(e);
          }
          catch (Exception)
          {
            // incomplete text
          }
        };
        this.Controls.Add(textBox);
      }
    }

    protected virtual void OnSettingChanged(EventArgs e) => this.SettingChanged?.Invoke(this, e);
  }

  public class IntegerUiSettingEditor : UiSettingEditor
  {
    public override void Attach(UiSetting setting)
    {
      IntegerUiSetting integer = (IntegerUiSetting)setting;
      NumericUpDown number = new NumericUpDown { Minimum = integer.Minimum, Maximum = integer.Maximum, Value = (int)setting.Value };

      base.Attach(setting);
      number.ValueChanged += (sender, e) =>
      {
        setting.Value = (int)number.Value;
        this.OnSettingChanged(e);
      };
      this.Controls.Add(number);
    }
  }

  public class EnumUiSettingEditor : UiSettingEditor
  {
    public override void Attach(UiSetting setting)
    {
      ComboBox comboBox = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 200 };

      base.Attach(setting);
      comboBox.Items.AddRange(Enum.GetNames(setting.Value.GetType()));
      comboBox.SelectedItem = setting.Value.ToString();
      comboBox.SelectedIndexChanged += (sender, e) =>
      {
        setting.Value = Enum.Parse(setting.Value.GetType(), (string)comboBox.SelectedItem);
        this.OnSettingChanged(e);
      };
      this.Controls.Add(comboBox);
    }
  }
}

namespace Cyotek.ApplicationServices.Windows.Forms.Settings
{
  // The framework's own settings groups; the stand-in keeps only the temporary files folder.
  public class StartupSettingsGroup : UiSettingGroup
  {
    public StartupSettingsGroup() : base(nameof(StartupSettingsGroup), "Start-up") { }
  }

  public class BackupSettingsGroup : UiSettingGroup
  {
    public BackupSettingsGroup() : base(nameof(BackupSettingsGroup), "Backups") { }
  }

  // The stand-in never checks for updates on the network.
  public class UpdateCheckSettingsGroup : UiSettingGroup
  {
    public UpdateCheckSettingsGroup() : base(nameof(UpdateCheckSettingsGroup), "Updates") { }
  }

  public class FontSettingsGroup : UiSettingGroup
  {
    public FontSettingsGroup() : base(nameof(FontSettingsGroup), "Fonts") { }
  }

  public class SoundSettingsGroup : UiSettingGroup
  {
    public SoundSettingsGroup() : base(nameof(SoundSettingsGroup), "Sounds") { }
  }

  public class TemporaryFileSettingsGroup : UiSettingGroup
  {
    public TemporaryFileSettingsGroup()
      : base(nameof(TemporaryFileSettingsGroup), "Temporary Files")
    {
      this.Settings.Add(new UiSetting { Name = nameof(ApplicationSettings.TempPath), Text = "Folder", Value = ServiceManager.Current.Settings.TempPath });
    }
  }
}
