using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace TallyConsoleApplication
{
    /// <summary>
    /// The profile panel at the right of the tally-map designer. It edits the map shown: the
    /// default tally-map style given to an output of each kind (UMD, GPI output, RCP LED output,
    /// output control) that has no style when its first crosspoint is set, and the font of each
    /// axis. It collapses to a narrow strip; the map keeps that state (ProfilePanelCollapsed).
    /// </summary>
    public class TallyMapProfileControl : UserControl
    {
        private const int EXPANDED_WIDTH = 220;
        private const int COLLAPSED_WIDTH = 24;
        private const string NO_STYLE = "(none)";

        private TallyMap _tallyMap;
        private bool _updating;
        private readonly Button _collapseButton = new Button();
        private readonly Label _titleLabel = new Label();
        private readonly Panel _contentPanel = new Panel();
        private readonly ComboBox _umdStyleCombo;
        private readonly ComboBox _gpiStyleCombo;
        private readonly ComboBox _ledStyleCombo;
        private readonly ComboBox _opCtlStyleCombo;
        private readonly ComboBox _inputFontCombo;
        private readonly ComboBox _outputFontCombo;
        private readonly NumericUpDown _inputFontSize;
        private readonly NumericUpDown _outputFontSize;

        public TallyMapProfileControl()
        {
            BackColor = Color.FromArgb(50, 50, 56);
            ForeColor = Color.White;

            _collapseButton.FlatStyle = FlatStyle.Flat;
            _collapseButton.SetBounds(0, 0, COLLAPSED_WIDTH, COLLAPSED_WIDTH);
            _collapseButton.Click += CollapseButton_Click;
            _titleLabel.Text = "Tally Map Profile";
            _titleLabel.Font = new Font("Tahoma", 9, FontStyle.Bold);
            _titleLabel.SetBounds(COLLAPSED_WIDTH + 4, 4, EXPANDED_WIDTH - COLLAPSED_WIDTH - 8, 18);
            _contentPanel.SetBounds(0, COLLAPSED_WIDTH + 4, EXPANDED_WIDTH, 400);
            _contentPanel.AutoScroll = true;

            int y = 0;
            AddLabel("Default output styles", ref y, true);
            _umdStyleCombo = AddStyleCombo("UMDs", ref y);
            _gpiStyleCombo = AddStyleCombo("GPI Outputs", ref y);
            _ledStyleCombo = AddStyleCombo("RCP LED Outputs", ref y);
            _opCtlStyleCombo = AddStyleCombo("Output Controls", ref y);
            y += 8;
            AddLabel("Input axis font", ref y, true);
            _inputFontCombo = AddFontCombo(ref y);
            _inputFontSize = AddFontSize(ref y);
            y += 8;
            AddLabel("Output axis font", ref y, true);
            _outputFontCombo = AddFontCombo(ref y);
            _outputFontSize = AddFontSize(ref y);

            Controls.AddRange(new Control[] { _collapseButton, _titleLabel, _contentPanel });
            SetTallyMap(null);
        }

        private void AddLabel(string text, ref int y, bool bold)
        {
            Label label = new Label();
            label.Text = text;
            if (bold)
                label.Font = new Font("Tahoma", 8, FontStyle.Bold);
            label.SetBounds(8, y, EXPANDED_WIDTH - 24, 16);
            _contentPanel.Controls.Add(label);
            y += 18;
        }

        private ComboBox AddStyleCombo(string text, ref int y)
        {
            AddLabel(text, ref y, false);
            ComboBox combo = new ComboBox();
            combo.DropDownStyle = ComboBoxStyle.DropDownList;
            combo.SetBounds(8, y, EXPANDED_WIDTH - 24, 21);
            combo.DropDown += delegate { FillStyleCombo(combo); };
            combo.SelectedIndexChanged += StyleCombo_SelectedIndexChanged;
            _contentPanel.Controls.Add(combo);
            y += 26;
            return combo;
        }

        private ComboBox AddFontCombo(ref int y)
        {
            ComboBox combo = new ComboBox();
            combo.DropDownStyle = ComboBoxStyle.DropDownList;
            combo.SetBounds(8, y, EXPANDED_WIDTH - 24, 21);
            combo.SelectedIndexChanged += FontControl_Changed;
            _contentPanel.Controls.Add(combo);
            y += 26;
            return combo;
        }

        private NumericUpDown AddFontSize(ref int y)
        {
            NumericUpDown size = new NumericUpDown();
            size.Minimum = 8;
            size.Maximum = 16;
            size.SetBounds(8, y, 60, 21);
            size.ValueChanged += FontControl_Changed;
            _contentPanel.Controls.Add(size);
            y += 26;
            return size;
        }

        /// <summary>
        /// Shows the settings of a map (null: none, the panel is disabled).
        /// </summary>
        public void SetTallyMap(TallyMap tallyMap)
        {
            _tallyMap = tallyMap;
            _updating = true;
            try
            {
                _contentPanel.Enabled = (tallyMap != null);
                if (tallyMap != null)
                {
                    if (_inputFontCombo.Items.Count == 0)
                    {
                        foreach (FontFamily family in FontFamily.Families)
                        {
                            _inputFontCombo.Items.Add(family.Name);
                            _outputFontCombo.Items.Add(family.Name);
                        }
                    }
                    ShowStyle(_umdStyleCombo, tallyMap.DefaultUMDTallyMapStyle);
                    ShowStyle(_gpiStyleCombo, tallyMap.DefaultGPITallyMapStyle);
                    ShowStyle(_ledStyleCombo, tallyMap.DefaultLEDTallyMapStyle);
                    ShowStyle(_opCtlStyleCombo, tallyMap.DefaultOpCtlTallyMapStyle);
                    ShowFonts();
                }
            }
            finally
            {
                _updating = false;
            }
            ShowCollapsed();
        }

        /// <summary>
        /// The styles a combo offers for its kind of output.
        /// </summary>
        private IEnumerable GetStyles(ComboBox combo)
        {
            if (combo == _umdStyleCombo)
                return Tables.umdControlExpList;
            if (combo == _gpiStyleCombo)
                return Tables.gpiControlExpList;
            if (combo == _ledStyleCombo)
                return Tables.LEDControlExpList;
            return Tables.outputControlExpList;
        }

        private void FillStyleCombo(ComboBox combo)
        {
            bool updating = _updating;
            _updating = true;
            object selected = combo.SelectedItem;
            combo.Items.Clear();
            combo.Items.Add(NO_STYLE);
            IEnumerable styles = GetStyles(combo);
            if (styles != null)
            {
                foreach (ControlExpression ce in styles)
                    combo.Items.Add(ce);
            }
            combo.SelectedItem = (selected != null && combo.Items.Contains(selected)) ? selected : NO_STYLE;
            _updating = updating;
        }

        private void ShowStyle(ComboBox combo, ControlExpression style)
        {
            FillStyleCombo(combo);
            if (style != null && !combo.Items.Contains(style))
                combo.Items.Add(style);
            combo.SelectedItem = (style != null) ? (object)style : NO_STYLE;
        }

        private void ShowFonts()
        {
            _inputFontCombo.SelectedItem = _tallyMap.InputAxisFontName;
            _outputFontCombo.SelectedItem = _tallyMap.OutputAxisFontName;
            _inputFontSize.Value = _tallyMap.InputAxisFontSize;
            _outputFontSize.Value = _tallyMap.OutputAxisFontSize;
        }

        private void StyleCombo_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_updating || _tallyMap == null)
                return;
            ComboBox combo = (ComboBox)sender;
            ControlExpression style = combo.SelectedItem as ControlExpression;
            if (combo == _umdStyleCombo)
                _tallyMap.DefaultUMDTallyMapStyle = style;
            else if (combo == _gpiStyleCombo)
                _tallyMap.DefaultGPITallyMapStyle = style;
            else if (combo == _ledStyleCombo)
                _tallyMap.DefaultLEDTallyMapStyle = style;
            else
                _tallyMap.DefaultOpCtlTallyMapStyle = style;
            frmTallySystem.SetModifiedSession(true);
        }

        /// <summary>
        /// Sets the axis fonts (the map falls back to Arial for a font it cannot make, and keeps
        /// sizes 8 to 16) and repaints the axes.
        /// </summary>
        private void FontControl_Changed(object sender, EventArgs e)
        {
            if (_updating || _tallyMap == null)
                return;
            if (_inputFontCombo.SelectedItem != null)
                _tallyMap.InputAxisFontName = (string)_inputFontCombo.SelectedItem;
            if (_outputFontCombo.SelectedItem != null)
                _tallyMap.OutputAxisFontName = (string)_outputFontCombo.SelectedItem;
            _tallyMap.InputAxisFontSize = (int)_inputFontSize.Value;
            _tallyMap.OutputAxisFontSize = (int)_outputFontSize.Value;
            _updating = true;
            ShowFonts();
            _updating = false;
            frmTallySystem.SetModifiedSession(true);
            if (_tallyMap.GetTallyMapControl() != null)
                _tallyMap.GetTallyMapControl().RefreshTallyMap();
        }

        private void CollapseButton_Click(object sender, EventArgs e)
        {
            if (_tallyMap == null)
                return;
            _tallyMap.ProfilePanelCollapsed = !_tallyMap.ProfilePanelCollapsed;
            ShowCollapsed();
        }

        /// <summary>
        /// Collapsed, only the expand button shows.
        /// </summary>
        private void ShowCollapsed()
        {
            bool collapsed = (_tallyMap != null && _tallyMap.ProfilePanelCollapsed);
            _titleLabel.Visible = !collapsed;
            _contentPanel.Visible = !collapsed;
            _collapseButton.Text = collapsed ? "«" : "»";
            Width = collapsed ? COLLAPSED_WIDTH : EXPANDED_WIDTH;
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            _contentPanel.Height = Math.Max(0, ClientSize.Height - _contentPanel.Top);
        }
    }
}
