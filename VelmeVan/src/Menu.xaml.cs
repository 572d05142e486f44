/*
 * Settings window for a clock host. The constructor fills its controls from an InitStruct.StartUP
 * value and from alarm.xml, and after that each control handler turns a user change into one of
 * the public events. Handlers that need a value get it through PickColor, PickFile or ReadTime,
 * and raise nothing when the user cancels or enters an invalid time. Alarms live in one list of
 * minutes since midnight; SaveAlarms sorts it, rewrites alarm.xml, refreshes the list box through
 * ShowAlarms and raises updatealarmevent. OnColor can be called again to replace the colour slots
 * when the skin changes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Xml;
using IScin;

namespace Menu
{
    /// <summary>
    /// Окно настроек: каждое изменение пользователя уходит событием в SolnebexStart.
    /// </summary>
    public partial class Menu : Window
    {
        /// <summary>
        /// Only OnScin, OnScale and OnTransparent check this flag; the other handlers rely on their
        /// null event checks, since nothing can subscribe before the constructor returns.
        /// </summary>
        private bool isShow = true;             // Показ начальных значений, без событий
        /// <summary>
        /// Kept between clicks, so OnGlow always sends the last colour picked, even when only the
        /// check box changes.
        /// </summary>
        private Color glowColor;
        /// <summary>
        /// melody stays empty until alarm.xml supplies one or OnMelody sets it; SaveAlarms always
        /// writes it, empty or not.
        /// </summary>
        private string alarmpath, melody = "";
        /// <summary>
        /// For example, 7:30 is stored as 450; the list may hold the same minute twice, since
        /// adding does not check for duplicates.
        /// </summary>
        private List<int> alarms = new List<int>(); // Будильники в минутах от полуночи

        public event EventHandler<ValueEventArgs> ScaleEvent, TransparentEvent;
        public event EventHandler<CheckEventArgs> autochevent, topchevent;
        public event EventHandler<GlowEventArgs> glowchevent;
        public event EventHandler<ScinEventArgs> ScinNameEvent, ImageEvent;
        public event EventHandler<ColorEventArgs> colorevent;
        public event EventHandler<ShutEventArgs> shutevent;
        public event EventHandler resetcolorevent, ImageDelEvent, updatealarmevent;

        public Menu(InitStruct.StartUP start)
        {
            InitializeComponent();
            foreach (Type t in start.gsScinList) { scinCb.Items.Add(t.Name); }
            scinCb.SelectedItem = start.gsScin;
            OnColor(start.gsColorMass);
            scaleSl.Value = start.gsScale; transSl.Value = start.gsTransparent;
            autoCh.IsChecked = start.gsAutoStart; topCh.IsChecked = start.gsTopMost;
            glowCh.IsChecked = start.gsGlow; glowColor = start.gsGlowC;
            imageTb.Text = start.gsImagePath;
            // The folder is not created here; the file is read only if it exists, and SaveAlarms
            // later writes to the same path.
            alarmpath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "/ZenveDex/alarm.xml";
            if (File.Exists(alarmpath))
            {
                XmlDocument alr = new XmlDocument();
                alr.XmlResolver = null;
                alr.Load(alarmpath);
                // Every child other than melody must carry numeric hor and min attributes, or
                // Int32.Parse throws out of the constructor; hor 7 and min 30 give 450, and the
                // file order is kept.
                foreach (XmlElement xe in alr.DocumentElement.ChildNodes)
                {
                    if (xe.Name == "melody") { melody = xe.InnerText; }
                    else { alarms.Add(Int32.Parse(xe.GetAttribute("hor")) * 60 + Int32.Parse(xe.GetAttribute("min"))); }
                }
            }
            // Must follow loading so the list box and melody box show the file contents; isShow
            // becomes false only after every control holds its initial value.
            ShowAlarms();
            isShow = false;
        }

        /// <summary>
        /// Время выключения: X час, Y минута, -1 если не задано.
        /// </summary>
        public Point gsTimeSD
        {
            // Write-only; a negative coordinate shows an empty box, so (-1, 30) leaves the hour
            // empty and the minute "30".
            set
            {
                shutHor.Text = value.X < 0 ? "" : value.X.ToString();
                shutMin.Text = value.Y < 0 ? "" : value.Y.ToString();
            }
        }
        public bool gsShutDown { set { shutCh.IsChecked = value; } }

        /// <summary>
        /// Элементы нового скина для окраски.
        /// </summary>
        public void OnColor(SColorize[] colors)
        {
            colorCb.Items.Clear();
            // Tag keeps each slot's gsID, which OnColorPick sends back as the colour index;
            // selecting index 0 means a slot is chosen before the user picks one.
            foreach (SColorize c in colors) { colorCb.Items.Add(new ComboBoxItem { Content = c.gsName, Tag = c.gsID }); }
            colorCb.SelectedIndex = 0;
        }

        private void OnScin(object snd, SelectionChangedEventArgs e)
        {
            // The selected item is the skin type's Name string that the constructor added.
            if (!isShow && scinCb.SelectedItem != null && ScinNameEvent != null) ScinNameEvent(this, new ScinEventArgs((string)scinCb.SelectedItem));
        }
        private void OnColorPick(object snd, RoutedEventArgs e)
        {
            ComboBoxItem item = colorCb.SelectedItem as ComboBoxItem;
            if (item == null) return;
            // The dialog always opens on white rather than on the slot's current colour, and
            // cancelling raises nothing.
            Color? clr = PickColor(Colors.White);
            if (clr != null && colorevent != null) colorevent(this, new ColorEventArgs((int)item.Tag, clr.Value));
        }
        private void OnResetColor(object snd, RoutedEventArgs e)
        {
            if (resetcolorevent != null) resetcolorevent(this, EventArgs.Empty);
        }
        private void OnScale(object snd, RoutedPropertyChangedEventArgs<double> e)
        {
            if (!isShow && ScaleEvent != null) ScaleEvent(this, new ValueEventArgs(e.NewValue));
        }
        private void OnTransparent(object snd, RoutedPropertyChangedEventArgs<double> e)
        {
            if (!isShow && TransparentEvent != null) TransparentEvent(this, new ValueEventArgs(e.NewValue));
        }
        private void OnAuto(object snd, RoutedEventArgs e)
        {
            if (autochevent != null) autochevent(this, new CheckEventArgs(autoCh.IsChecked == true));
        }
        private void OnTop(object snd, RoutedEventArgs e)
        {
            if (topchevent != null) topchevent(this, new CheckEventArgs(topCh.IsChecked == true));
        }
        private void OnGlow(object snd, RoutedEventArgs e)
        {
            if (glowchevent != null) glowchevent(this, new GlowEventArgs(glowCh.IsChecked == true, glowColor));
        }
        private void OnGlowColor(object snd, RoutedEventArgs e)
        {
            Color? clr = PickColor(glowColor);
            // Reuses OnGlow so that the event carries the current check box state along with the
            // new colour.
            if (clr != null) { glowColor = clr.Value; OnGlow(snd, e); }
        }
        private void OnImage(object snd, RoutedEventArgs e)
        {
            string file = PickFile("*.BMP;*.PNG;*.JPG;*.GIF|*.BMP;*.PNG;*.JPG;*.GIF");
            // Cancelling leaves both the text box and the image unchanged.
            if (file == null) return;
            imageTb.Text = file;
            if (ImageEvent != null) ImageEvent(this, new ScinEventArgs(file));
        }
        private void OnImageDel(object snd, RoutedEventArgs e)
        {
            imageTb.Text = "";
            if (ImageDelEvent != null) ImageDelEvent(this, EventArgs.Empty);
        }
        private void OnShut(object snd, RoutedEventArgs e)
        {
            int hor, min;
            // An unreadable or out-of-range time inverts the check box and raises no event.
            if (!ReadTime(shutHor, shutMin, out hor, out min)) { shutCh.IsChecked = !shutCh.IsChecked; return; }
            if (shutevent != null) shutevent(this, new ShutEventArgs(hor, min, shutCh.IsChecked == true));
        }
        private void OnAlarmAdd(object snd, RoutedEventArgs e)
        {
            int hor, min;
            if (!ReadTime(alarmHor, alarmMin, out hor, out min)) return;
            // For example, 7:05 is added as 425.
            alarms.Add(hor * 60 + min);
            SaveAlarms();
        }
        private void OnAlarmDel(object snd, RoutedEventArgs e)
        {
            if (alarmLb.SelectedIndex < 0) return;
            // List-box positions match list positions because ShowAlarms lists the alarms in list
            // order.
            alarms.RemoveAt(alarmLb.SelectedIndex);
            SaveAlarms();
        }
        private void OnMelody(object snd, RoutedEventArgs e)
        {
            string file = PickFile("*.MP3;*.WAV;*.WMA|*.MP3;*.WAV;*.WMA");
            if (file == null) return;
            melody = file;
            SaveAlarms();
        }

        /// <summary>
        /// alarm.xml для SolnebexStart.InitAlarm: сначала melody (InitAlarm перестаёт читать на
        /// найденном будильнике), затем будильники по времени.
        /// </summary>
        private void SaveAlarms()
        {
            // Sorting first keeps the file and the list box in the same time order; 425 is written
            // as hor 7 and min 5. Save throws if the folder does not exist.
            alarms.Sort();
            XmlDocument alr = new XmlDocument();
            XmlElement root = alr.CreateElement("Alarm");
            alr.AppendChild(root);
            root.AppendChild(alr.CreateElement("melody")).InnerText = melody;
            foreach (int a in alarms)
            {
                XmlElement xe = alr.CreateElement("time");
                xe.SetAttribute("hor", (a / 60).ToString());
                xe.SetAttribute("min", (a % 60).ToString());
                root.AppendChild(xe);
            }
            alr.Save(alarmpath);
            ShowAlarms();
            if (updatealarmevent != null) updatealarmevent(this, EventArgs.Empty);
        }
        private void ShowAlarms()
        {
            alarmLb.Items.Clear();
            // Formats as two-digit hours and minutes, so 425 gives "07:05".
            foreach (int a in alarms) { alarmLb.Items.Add(String.Format("{0:00}:{1:00}", a / 60, a % 60)); }
            melodyTb.Text = melody;
        }
        private static bool ReadTime(TextBox hor, TextBox min, out int h, out int m)
        {
            // The single & runs both TryParse calls, so both out values are assigned on every
            // path; valid times are 0–23 and 0–59, so "24" with "00" fails.
            return Int32.TryParse(hor.Text, out h) & Int32.TryParse(min.Text, out m) && h >= 0 && h < 24 && m >= 0 && m < 60;
        }
        private static string PickFile(string filter)
        {
            Microsoft.Win32.OpenFileDialog fd = new Microsoft.Win32.OpenFileDialog();
            fd.Filter = filter;
            // Returns null when the dialog is closed without a choice.
            return fd.ShowDialog() == true ? fd.FileName : null;
        }
        private static Color? PickColor(Color clr)
        {
            // Uses the Windows Forms colour dialog; only R, G and B pass in and out, so the result
            // is always fully opaque.
            System.Windows.Forms.ColorDialog cd = new System.Windows.Forms.ColorDialog();
            cd.Color = System.Drawing.Color.FromArgb(clr.R, clr.G, clr.B);
            if (cd.ShowDialog() != System.Windows.Forms.DialogResult.OK) return null;
            return Color.FromRgb(cd.Color.R, cd.Color.G, cd.Color.B);
        }
    }

    public class ValueEventArgs : EventArgs
    {
        private double val;
        public double gsValue { get { return val; } }
        public ValueEventArgs(double v) { val = v; }
    }

    public class CheckEventArgs : EventArgs
    {
        private bool isCheck;
        public bool gsCheck { get { return isCheck; } }
        public CheckEventArgs(bool chk) { isCheck = chk; }
    }

    public class GlowEventArgs : EventArgs
    {
        private bool isCheck;
        private Color cl;
        public bool gsCheck { get { return isCheck; } }
        public Color gsColor { get { return cl; } }
        public GlowEventArgs(bool chk, Color c) { isCheck = chk; cl = c; }
    }

    public class ScinEventArgs : EventArgs
    {
        private string val;
        public string gsScin { get { return val; } }
        public ScinEventArgs(string vl) { val = vl; }
    }

    public class ColorEventArgs : EventArgs
    {
        private int i;
        private Color cl;
        /// <summary>
        /// gsIndex is the slot id taken from the combo box item's Tag.
        /// </summary>
        public int gsIndex { get { return i; } }
        public Color gsColor { get { return cl; } }
        public ColorEventArgs(int ix, Color c) { i = ix; cl = c; }
    }

    public class ShutEventArgs : EventArgs
    {
        private int hor, min;
        private bool isCheck;
        /// <summary>
        /// OnShut builds this only after ReadTime has range-checked the hour and minute.
        /// </summary>
        public int gsHor { get { return hor; } }
        public int gsMin { get { return min; } }
        public bool gsCheck { get { return isCheck; } }
        public ShutEventArgs(int h, int m, bool chk) { hor = h; min = m; isCheck = chk; }
    }
}
