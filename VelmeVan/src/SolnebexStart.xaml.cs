/*
 * Runs a desktop widget window that hosts a skin control, loaded from plugin assemblies, together
 * with a tray icon, a hover ring of quick-launch items, a settings window, a timed system shutdown
 * and a daily alarm. The constructor makes sure the settings folder exists, reads the global XML
 * configuration into a StartUP object, loads the skin, then applies scale, position, glow,
 * opacity, top-most and autostart from that object before wiring the mouse and key handlers. Keys
 * and settings-window events change the widget and write the same change into the StartUP object,
 * which OnClosed serializes back to XML. The alarm part reads a separate alarm file, chooses the
 * next alarm time and polls the clock with a one-second timer.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.Xml;
using System.Windows.Forms;
using IScin;
using Application = System.Windows.Application;
using ContextMenu = System.Windows.Controls.ContextMenu;
using ContextMenuStrip = System.Windows.Forms.ContextMenuStrip;
using Image = System.Windows.Controls.Image;
using SpeedMenu;
using MenuItem = System.Windows.Controls.MenuItem;
using UserControl = System.Windows.Controls.UserControl;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Input;
using InitStruct;
using System.Windows.Media.Effects;
using System.Windows.Controls;
using System.Text;

namespace VelmeVan
{
    /// <summary>
    /// Логика взаимодействия для SolnebexStart.xaml
    /// </summary>
    public partial class SolnebexStart
    {
        /// <summary>
        /// Paths built in the constructor: basepath is the executable's directory, and scinpath and
        /// iconpath are relative folder names appended to it; the rest sit under the local
        /// application data folder.
        /// </summary>
        private String basepath, scinpath, iconpath, appdata, zenveDexGlobalConf, zenveDexFolderMenu, alarmpath;
        /// <summary>
        /// Ring button placed inside the skin; its mom panel holds the speed-menu canvas as its
        /// last child, which the speed-menu loaders remove and replace.
        /// </summary>
        private OpenOrCloseMenu openCloseMenu;
        private SpeedMenuCreator speedmenu;
        /// <summary>
        /// isOpenSpeedMenu records whether the ring is expanded; isSaveMnu, isVarMenu and
        /// isSpeedPreff each keep at most one save dialog, menu-list window and speed-settings
        /// window open.
        /// </summary>
        private bool isOpenSpeedMenu, isSaveMnu, isVarMenu, isSpeedPreff;
        private DialogWnd nameMenuWnd;
        private MenuWnd initMenuWnd;
        private List<SpeedItemPanel> sp;
        /// <summary>
        /// Item count of the default ring, used at startup and whenever a saved menu file cannot be
        /// read.
        /// </summary>
        private static int speedMCnt = 3;
        /// <summary>
        /// Set by the settings window's shutdown event; the Q key and unticking shutdown use them
        /// to cancel.
        /// </summary>
        private Process shutPrc;
        private DispatcherTimer shutTmr;
        private Menu.Menu menu;
        /// <summary>
        /// Holds every current setting: filled from XML at startup, updated by each handler, and
        /// written back to XML when the window closes.
        /// </summary>
        private InitStruct.StartUP initSolnebex;
        /// <summary>
        /// i_scin and c_scin refer to the same skin object, seen through the plugin interface and
        /// as a WPF control.
        /// </summary>
        private IScin.IScin i_scin;
        private UserControl c_scin;
        private NotifyIcon trayico;
        /// <summary>
        /// True while the settings window is open, so MenuOpen creates only one.
        /// </summary>
        private bool isMenu;
        private ContextMenuStrip cm;
        /// <summary>
        /// mp plays the alarm melody and dt is the one-second alarm poll timer.
        /// </summary>
        private MediaPlayer mp;
        private System.Windows.Threading.DispatcherTimer dt;
        private List<MediaPlayer> mplst = new List<MediaPlayer>();
        /// <summary>
        /// smelody is the melody file path; hour and mint are the two-digit hour and minute of the
        /// next alarm, parsed on every tick.
        /// </summary>
        private string smelody, hour, mint;
        /// <summary>
        /// Hour and minute of the alarm that last fired, so the same alarm does not fire again
        /// during the same minute.
        /// </summary>
        private int oldhour, oldmin;
        /// <summary>
        /// WPF windows and the WinForms tray icon both need a single-threaded apartment on the UI
        /// thread.
        /// </summary>
        [STAThread]
        private static void Main()
        {
            // The process ends when the main window closes, even if owned windows are still
            // listed.
            var app = new Application { ShutdownMode = ShutdownMode.OnMainWindowClose };
            // Application-wide brushes available to resource lookups by these keys.
            app.Resources["labelBrush"] = Brushes.SteelBlue; app.Resources["backBrush"] = Brushes.WhiteSmoke;
            // Run blocks until shutdown; the whole program lifetime passes through the
            // SolnebexStart constructor and its event handlers.
            app.Run(new SolnebexStart());
        }
        public SolnebexStart()
        {
            // Skins, icons and menu images are all looked up relative to the executable's
            // directory.
            basepath = AppDomain.CurrentDomain.BaseDirectory;
            scinpath = "Scin/"; iconpath = "Icon/";
            alarmpath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "/ZenveDex/alarm.xml";
            hour = "512"; mint = "513";
            // Creates the XAML elements momCnv and viewbx that the rest of the constructor sizes
            // and fills.
            InitializeComponent();
            appdata = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            zenveDexGlobalConf = appdata + "/ZenveDex/globalconf.xml";
            zenveDexFolderMenu = appdata + "/ZenveDex/Menu/";
            // A failure to create the settings folders is only logged; startup continues.
            try
            {
                FirstRun();
            }
            catch (Exception e)
            {
                Console.WriteLine("no create ZenveDex folder: " + e.Message);
            }
            // A fresh StartUP with no shutdown scheduled; gsTimeSD of (-1, -1) is what MenuOpen
            // hands to the settings window until a time is chosen.
            initSolnebex = new StartUP();
            initSolnebex.gsShut = false; initSolnebex.gsTimeSD = new Point(-1, -1);
            // The order matters: StartPrefferenseXML must fill gsScin before LoadScin chooses the
            // skin, and TrayUp must run first because LoadScin disposes trayico when no skin is
            // found. The canvas takes the skin's native size from gsWH.
            TrayUp(); StartPrefferenseXML(); LoadScin(); momCnv.Width = i_scin.gsWH.X; momCnv.Height = i_scin.gsWH.Y;
            // The saved background image path is applied as is; the default configuration writes
            // "non" here.
            momCnv.Children.Add(c_scin); i_scin.FonImageScin(initSolnebex.gsImagePath);
            AutoStart(initSolnebex.gsAutoStart); TopAll(initSolnebex.gsTopMost);
            // Position applies the saved coordinates and then clamps the window onto the primary
            // screen.
            Glow(initSolnebex.gsGlow, initSolnebex.gsGlowC); Position(initSolnebex.gsScreenPosition.X, initSolnebex.gsScreenPosition.Y);
            // ScinScale resizes the window to the native skin size times the factor, so it must
            // run after the skin is loaded.
            ScinScale(initSolnebex.gsScale); c_scin.Opacity = initSolnebex.gsTransparent;
            openCloseMenu = new OpenOrCloseMenu();
            // The ring button stays invisible until the pointer enters the window.
            openCloseMenu.Opacity = 0;
            int pos = i_scin.gsMenuPos;
            // The ring is offset by gsMenuPos - 5 on both axes; for example a gsMenuPos of 100
            // puts its top-left corner at (95, 95) inside the skin.
            openCloseMenu.RenderTransform = new System.Windows.Media.MatrixTransform(new System.Windows.Media.Matrix(1, 0, 0, 1, pos - 5, pos - 5));
            i_scin.ReturnCnv(openCloseMenu);
            // A default ring is added first because the string overload removes the last child of
            // mom before adding the saved ring; with "non" as the saved name the default ring
            // stays.
            InitSpeedMenu(speedMCnt);
            InitSpeedMenu(initSolnebex.gsMenuName);
            // Hovering the ring expands the speed menu, left click on its centre offers to save
            // it, right click lists saved menus, and the pref part opens speed settings.
            openCloseMenu.MouseEnter += OcmOnME;
            openCloseMenu.ell.MouseLeftButtonDown += OcmOnMLD;
            openCloseMenu.ell.MouseRightButtonDown += OcmOnMRD;
            openCloseMenu.pref.MouseLeftButtonDown += OcmOnPref;
            // Over the ring centre the ring fades from half to full opacity in 300 ms, at a
            // reduced frame rate of 25.
            openCloseMenu.ell.MouseEnter += (a, b) =>
            {
                DoubleAnimation aMenu = new DoubleAnimation();
                aMenu.Duration = TimeSpan.FromMilliseconds(300);
                aMenu.From = 0.5; aMenu.To = 1;
                Timeline.SetDesiredFrameRate(aMenu, 25);
                openCloseMenu.BeginAnimation(OpacityProperty, aMenu);
                return;
            };
            // Leaving the window fades the ring out and collapses the speed menu.
            MouseLeave += OcmOnML;
            // Entering the window fades the ring in to half opacity, the level the centre-hover
            // animation then starts from.
            MouseEnter += (a, b) =>
            {
                DoubleAnimation aMenu = new DoubleAnimation();
                aMenu.Duration = TimeSpan.FromMilliseconds(300);
                aMenu.From = 0; aMenu.To = 0.5;
                Timeline.SetDesiredFrameRate(aMenu, 25);
                openCloseMenu.BeginAnimation(OpacityProperty, aMenu);
                return;
            };
            // Fades the whole window in over 500 ms once it is shown.
            Loaded += (a, b) =>
            {
                DoubleAnimation aLogo = new DoubleAnimation();
                aLogo.Duration = new TimeSpan(0, 0, 0, 0, 500);
                aLogo.From = 0; aLogo.To = 1;
                BeginAnimation(OpacityProperty, aLogo);
                return;
            };
            // DragMove returns when the button is released, so the clamp and the stored position
            // use the final location, which is then saved on close.
            momCnv.MouseLeftButtonDown += (a, b) =>
            {
                DragMove(); PositionCorrect();
                initSolnebex.gsScreenPosition = new Point(Left, Top);
                return;
            };
            // Keyboard shortcuts for every setting are handled in ValKeyOnKDown.
            KeyDown += ValKeyOnKDown;
            mp = new MediaPlayer();
            // Starts alarm polling if the alarm file lists any alarms.
            InitAlarm();
        }
        /// <summary>
        /// Builds a new context menu on each right button press of the skin and attaches it to
        /// c_scin.ContextMenu; OcmOnME removes this handler while the ring is open.
        /// </summary>
        void OnContextMenu(Object snd, EventArgs e)
        {
            ContextMenu contextMenu = new ContextMenu();
            contextMenu.Width = 115;
            contextMenu.Height = 60;
            System.Windows.Controls.MenuItem mi = new System.Windows.Controls.MenuItem();
            Image imgOn = new Image();
            imgOn.Width = 20; imgOn.Height = 20;
            // Icons are loaded from the Image folder next to the executable through absolute file
            // URIs.
            imgOn.Source = new BitmapImage(new Uri(basepath + "Image/pref.png", UriKind.Absolute));
            mi.Icon = imgOn;
            mi.Header = " Настройки"; mi.Click += OnMenuOpen;
            System.Windows.Controls.MenuItem mc = new System.Windows.Controls.MenuItem();
            Image imgClose = new Image();
            imgClose.Width = 20; imgClose.Height = 20;
            imgClose.Source = new BitmapImage(new Uri(basepath + "Image/close.png", UriKind.Absolute));
            mc.Icon = imgClose;
            mc.Header = " Выход"; mc.Click += (a, b) =>
            {
                // Closing the main window runs OnClosed, which saves the settings.
                Close();
                return;
            };
            contextMenu.Items.Add(mi);
            contextMenu.Items.Add(mc);
            c_scin.ContextMenu = contextMenu;
            return;
        }
        /// <summary>
        /// Settings are saved after the window closes; the tray icon is then disposed so it leaves
        /// the notification area.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            SavePrefferenceXML();
            trayico.Dispose();
        }
        private void OnMenuOpen(Object snd, EventArgs e)
        {
            MenuOpen();
            return;
        }
        /// <summary>
        /// Each key is checked on its own; Escape closes every application window and then this
        /// one, and Space returns without doing anything.
        /// </summary>
        void ValKeyOnKDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            Key key = e.Key;
            if (key == Key.Escape)
            {
                foreach (Window win in System.Windows.Application.Current.Windows)
                {
                    win.Close();
                }
                Close();
            }
            if (key == Key.Space)
            {
                return;
            }
            // T lowers opacity by 0.1 only while it is above 0.2, and Y raises it only while below
            // 1; from 1.0, three presses of T give 0.7. The value is mirrored into the settings
            // for saving.
            if (key == Key.T) { if (c_scin.Opacity > 0.2) { c_scin.Opacity -= 0.1; } initSolnebex.gsTransparent = c_scin.Opacity; }
            if (key == Key.Y) { if (c_scin.Opacity < 1) { c_scin.Opacity += 0.1; } initSolnebex.gsTransparent = c_scin.Opacity; }
            // W and E add or remove the autostart registry entry, F and G toggle always-on-top, H
            // and J toggle the glow; J's colour argument is not used by the off branch of Glow.
            if (key == Key.W) { AutoStart(true); initSolnebex.gsAutoStart = true; }
            if (key == Key.E) { AutoStart(false); initSolnebex.gsAutoStart = false; }
            if (key == Key.F) { TopAll(true); initSolnebex.gsTopMost = true; }
            if (key == Key.G) { TopAll(false); initSolnebex.gsTopMost = false; }
            if (key == Key.H) { Glow(true, initSolnebex.gsGlowC); initSolnebex.gsGlow = true; }
            if (key == Key.J) { Glow(false, Colors.Red); initSolnebex.gsGlow = false; }
            // S grows the scale by 0.1 only while it is below 2.8, so repeated presses stop near
            // 2.8 to 2.9.
            if (key == Key.S)
            {
                double sizeS = initSolnebex.gsScale;
                if (sizeS < 2.8) { sizeS += 0.1; ScinScale(sizeS); initSolnebex.gsScale = sizeS; }
            }
            // D shrinks the scale by 0.1 only while it is above 0.3.
            if (key == Key.D)
            {
                double sizeD = initSolnebex.gsScale;
                if (sizeD > 0.3) { sizeD -= 0.1; ScinScale(sizeD); initSolnebex.gsScale = sizeD; }
            }
            if (key == Key.I)
            {
                OpenFileDialog ImgD = new OpenFileDialog();
                ImgD.Filter = "*.BMP;*.PNG;*.JPG;*.GIF;|(*.BMP;*.PNG;*.JPG;*.GIF;)";
                if (ImgD.ShowDialog() != System.Windows.Forms.DialogResult.OK) { Focus(); return; }
                i_scin.FonImageScin(ImgD.FileName);
                initSolnebex.gsImage = true;
                initSolnebex.gsImagePath = ImgD.FileName;
                Focus();
            }
            // U clears the background and stores "non", the value the configuration uses for no
            // image.
            if (key == Key.U) { i_scin.ClearImg(1); initSolnebex.gsImage = false; initSolnebex.gsImagePath = "non"; }
            if (key == Key.M) { MenuOpen(); }
            if (key == Key.L) { InitSpeedPrefWnd(); }
            // Q cancels a scheduled shutdown: it releases the prepared process, stops the timer
            // and runs shutdown -a, which aborts a pending system shutdown. Errors are swallowed,
            // and the flags are reset even when nothing was scheduled.
            if (key == Key.Q)
            {
                try
                {
                    if (shutPrc != null)
                    {
                        shutPrc.Close(); shutPrc.Dispose(); shutTmr.Stop();
                        Process.Start("C:\\Windows\\System32\\shutdown.exe", "-a");
                    }
                }
                catch { }
                initSolnebex.gsShut = false;
                // An open settings window is told that no shutdown is pending.
                if (isMenu) { menu.gsShutDown = false; }
                return;
            }
        }
        /// <summary>
        /// Creates the tray icon from the Icon folder; the icon file is loaded outside the try
        /// block, so a missing icon file throws out of the constructor.
        /// </summary>
        private void TrayUp()
        {
            trayico = new NotifyIcon { Icon = new System.Drawing.Icon(basepath + iconpath + "solnebex.ico"), Visible = true, Text = "ZenveDex 0.3.3" };
            // Clicking the tray icon focuses the widget window.
            trayico.MouseClick += (a, b) =>
            {
                Focus();
                return;
            };
            ToolStripMenuItem closeItem = new ToolStripMenuItem("Выйти");
            ToolStripMenuItem prefItem = new ToolStripMenuItem("Настройки");
            // Menu images are optional: a failure to load them is only logged and the items show
            // text alone.
            try
            {
                prefItem.Image = System.Drawing.Image.FromFile(basepath + "Image/pref.png");
                closeItem.Image = System.Drawing.Image.FromFile(basepath + "Image/close.png");
            }
            catch (Exception e) { Console.WriteLine(e.Message); }
            // The tray items react on MouseDown; Settings opens the settings window and Exit
            // closes the widget, which saves settings.
            prefItem.MouseDown += OnMenuOpen;
            closeItem.MouseDown += (a, s) => { Close(); return; };
            cm = new ContextMenuStrip();
            cm.Items.Add(prefItem); cm.Items.Add(closeItem);
            trayico.ContextMenuStrip = cm;
            return;
        }
        /// <summary>
        /// Looks through the direct subfolders of local application data for the settings folder by
        /// exact name; the Menu subfolder is created only together with a newly created settings
        /// folder.
        /// </summary>
        private void FirstRun()
        {
            bool isSolnebexFolder = false;
            DirectoryInfo dri = new DirectoryInfo(appdata);
            foreach (DirectoryInfo item in dri.GetDirectories())
            {
                if (item.Name == "ZenveDex") { isSolnebexFolder = true; }
            }
            if (!isSolnebexFolder) { dri.CreateSubdirectory("ZenveDex"); dri.CreateSubdirectory("ZenveDex/Menu"); }
        }
        /// <summary>
        /// Creates the default configuration if none exists, then streams through the XML and
        /// copies each recognized element into StartUP; elements with other names are ignored.
        /// </summary>
        private void StartPrefferenseXML()
        {
            if (!File.Exists(zenveDexGlobalConf))
            {
                GlobalConfCreator();
            }
            XmlReader reader = XmlReader.Create(zenveDexGlobalConf);
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    // Scin and SpeedMenu carry their value as element text, the other settings as
                    // attributes.
                    if (reader.Name == "Scin") { initSolnebex.gsScin = reader.ReadElementContentAsString(); }
                    if (reader.Name == "Position")
                    {
                        if (reader.HasAttributes)
                        {
                            // Double.Parse uses the current culture, and an unparsable value
                            // throws out of the constructor.
                            Double posX = Double.Parse(reader.GetAttribute("x"));
                            Double posY = Double.Parse(reader.GetAttribute("y"));
                            // A saved position off the primary screen or negative is pulled back;
                            // on a 1920-wide screen an x of 2000 becomes 1900, and any negative x
                            // also becomes 1900.
                            if (SystemParameters.PrimaryScreenWidth < (posX - 20) || posX < 0) { posX = SystemParameters.PrimaryScreenWidth - 20; }
                            if (SystemParameters.PrimaryScreenHeight < (posY - 20) || posY < 0) { posY = SystemParameters.PrimaryScreenHeight - 20; }
                            initSolnebex.gsScreenPosition = new Point(posX, posY);
                        }
                    }
                    if (reader.Name == "Scale")
                    {
                        if (reader.HasAttributes)
                        {
                            Double scale = Double.Parse(reader.GetAttribute("k"));
                            // A scale outside the range above 0 up to 3 falls back to 0.6.
                            if (scale <= 0 || scale > 3) { scale = 0.6; }
                            initSolnebex.gsScale = scale;
                        }
                    }
                    if (reader.Name == "Transparency")
                    {
                        if (reader.HasAttributes)
                        {
                            Double opcty = Double.Parse(reader.GetAttribute("k"));
                            // Opacity below 0.1 is treated as fully opaque so the widget cannot
                            // load invisible.
                            if (opcty < 0.1) { opcty = 1; }
                            initSolnebex.gsTransparent = opcty;
                        }
                    }
                    if (reader.Name == "AutoStart")
                    {
                        if (reader.HasAttributes)
                        {
                            // Only the exact attribute value "1" means on; anything else,
                            // including a missing value, means off.
                            if (reader.GetAttribute("k") == "1") { initSolnebex.gsAutoStart = true; } else { initSolnebex.gsAutoStart = false; }
                        }
                    }
                    if (reader.Name == "Glow")
                    {
                        if (reader.HasAttributes)
                        {
                            // The glow colour is read only when glow is on; a missing or
                            // out-of-range channel falls back to red.
                            if (reader.GetAttribute("k") == "1")
                            {
                                initSolnebex.gsGlow = true;
                                try
                                {
                                    initSolnebex.gsGlowC = Color.FromRgb(Byte.Parse(reader.GetAttribute("r")), Byte.Parse(reader.GetAttribute("g")), Byte.Parse(reader.GetAttribute("b")));
                                }
                                catch (Exception ex) { Console.WriteLine(ex.Message); initSolnebex.gsGlowC = Colors.Red; }
                            }
                            else { initSolnebex.gsGlow = false; }
                        }
                    }
                    if (reader.Name == "TopMost")
                    {
                        if (reader.HasAttributes)
                        {
                            if (reader.GetAttribute("k") == "1") { initSolnebex.gsTopMost = true; } else { initSolnebex.gsTopMost = false; }
                        }
                    }
                    if (reader.Name == "Image")
                    {
                        if (reader.HasAttributes)
                        {
                            // The image path is stored as is, including "non" for no image.
                            String pathImage = reader.GetAttribute("k");
                            initSolnebex.gsImagePath = pathImage;
                        }
                    }
                    if (reader.Name == "SpeedMenu")
                    {
                        initSolnebex.gsMenuName = reader.ReadElementContentAsString();
                    }
                }
            }
            reader.Close();
        }
        /// <summary>
        /// Writes a default configuration with one child of Configuration per setting, in the same
        /// element and attribute layout StartPrefferenseXML reads; "non" in Image and SpeedMenu
        /// means nothing chosen.
        /// </summary>
        private void GlobalConfCreator()
        {
            // Creates the file and releases its handle before XmlWriter opens the same path.
            File.Create(zenveDexGlobalConf).Close();
            XmlWriterSettings zenveDexXws = new XmlWriterSettings();
            zenveDexXws.Indent = true;
            XmlWriter writer = XmlWriter.Create(zenveDexGlobalConf, zenveDexXws);
            writer.WriteStartDocument(); // Начало.
            writer.WriteStartElement("Configuration"); // Записываем корневой элемент.
            writer.WriteStartElement("Scin"); // <Scin>
            writer.WriteValue("BaseScin"); //Значение.
            writer.WriteEndElement();
            writer.WriteStartElement("Position");
            writer.WriteAttributeString("x", "0"); // Атрибут.
            writer.WriteAttributeString("y", "0");// Атрибут.
            writer.WriteEndElement();
            writer.WriteStartElement("Scale");
            // The default scale is written with a comma as decimal separator and read back with
            // Double.Parse.
            writer.WriteAttributeString("k", "0,6"); // Атрибут.
            writer.WriteEndElement();
            writer.WriteStartElement("Transparency");
            writer.WriteAttributeString("k", "1"); // Атрибут.
            writer.WriteEndElement();
            writer.WriteStartElement("AutoStart");
            writer.WriteAttributeString("k", "0"); // Атрибут.
            writer.WriteEndElement();
            writer.WriteStartElement("TopMost");
            writer.WriteAttributeString("k", "0"); // Атрибут.
            writer.WriteEndElement();
            writer.WriteStartElement("Glow");
            writer.WriteAttributeString("k", "0"); // Атрибут.
            writer.WriteAttributeString("r", "0"); // Атрибут.
            writer.WriteAttributeString("g", "0"); // Атрибут.
            writer.WriteAttributeString("b", "0"); // Атрибут.
            writer.WriteEndElement();
            writer.WriteStartElement("Image");
            writer.WriteAttributeString("k", "non"); // Атрибут.
            writer.WriteEndElement();
            writer.WriteStartElement("SpeedMenu");
            writer.WriteValue("non"); //Значение.
            writer.WriteEndElement();
            writer.WriteEndElement(); // Закрываем корневой элемент.
            writer.WriteEndDocument(); // Конец
            // Flush before Close so the whole document reaches the file.
            writer.Flush();
            writer.Close();
        }
        /// <summary>
        /// Rewrites the configuration from StartUP: for each setting the old element is removed and
        /// a new one appended, so elements keep their names but move to the end in this order, and
        /// unrelated elements stay untouched. Any failure is only logged, so closing never throws
        /// here.
        /// </summary>
        private void SavePrefferenceXML()
        {
            try
            {
                XmlDocument globalConfXML = new XmlDocument();
                // No external resources are resolved while the file is loaded.
                globalConfXML.XmlResolver = null;
                if (!File.Exists(zenveDexGlobalConf))
                { GlobalConfCreator(); }
                globalConfXML.Load(zenveDexGlobalConf);
                XmlNode node;
                XmlElement element;

                node = globalConfXML.SelectSingleNode("Configuration/Position");
                // When the element is absent RemoveChild throws, and the empty catch lets the new
                // element be added anyway.
                try { globalConfXML.DocumentElement.RemoveChild(node); } catch { }
                element = globalConfXML.CreateElement("Position");
                element.SetAttribute("y", initSolnebex.gsScreenPosition.Y.ToString());
                element.SetAttribute("x", initSolnebex.gsScreenPosition.X.ToString());
                globalConfXML.DocumentElement.AppendChild(element);

                node = globalConfXML.SelectSingleNode("Configuration/Scin");
                try { globalConfXML.DocumentElement.RemoveChild(node); } catch { }
                element = globalConfXML.CreateElement("Scin");
                // A skin name shorter than four characters is replaced by BaseScin before saving.
                if (initSolnebex.gsScin.Length < 4) { initSolnebex.gsScin = "BaseScin"; }
                element.InnerText = initSolnebex.gsScin;
                globalConfXML.DocumentElement.AppendChild(element);

                node = globalConfXML.SelectSingleNode("Configuration/Scale");
                try { globalConfXML.DocumentElement.RemoveChild(node); } catch { }
                element = globalConfXML.CreateElement("Scale");
                // A scale below 0.1 is saved as 0.6, and an opacity below 0.1 is saved as 1.
                if (initSolnebex.gsScale < 0.1) { initSolnebex.gsScale = 0.6; }
                element.SetAttribute("k", initSolnebex.gsScale.ToString());
                globalConfXML.DocumentElement.AppendChild(element);

                node = globalConfXML.SelectSingleNode("Configuration/Transparency");
                try { globalConfXML.DocumentElement.RemoveChild(node); } catch { }
                element = globalConfXML.CreateElement("Transparency");
                if (initSolnebex.gsTransparent < 0.1) { initSolnebex.gsTransparent = 1; }
                element.SetAttribute("k", initSolnebex.gsTransparent.ToString());
                globalConfXML.DocumentElement.AppendChild(element);

                node = globalConfXML.SelectSingleNode("Configuration/AutoStart");
                try { globalConfXML.DocumentElement.RemoveChild(node); } catch { }
                element = globalConfXML.CreateElement("AutoStart");
                if (initSolnebex.gsAutoStart) { element.SetAttribute("k", "1"); } else { element.SetAttribute("k", "0"); }
                globalConfXML.DocumentElement.AppendChild(element);

                node = globalConfXML.SelectSingleNode("Configuration/TopMost");
                try { globalConfXML.DocumentElement.RemoveChild(node); } catch { }
                element = globalConfXML.CreateElement("TopMost");
                if (initSolnebex.gsTopMost) { element.SetAttribute("k", "1"); } else { element.SetAttribute("k", "0"); }
                globalConfXML.DocumentElement.AppendChild(element);

                node = globalConfXML.SelectSingleNode("Configuration/Glow");
                try { globalConfXML.DocumentElement.RemoveChild(node); } catch { }
                element = globalConfXML.CreateElement("Glow");
                // The colour channels are written in both branches so a chosen glow colour
                // survives while glow is turned off.
                if (initSolnebex.gsGlow)
                {
                    element.SetAttribute("k", "1"); element.SetAttribute("r", initSolnebex.gsGlowC.R.ToString());
                    element.SetAttribute("g", initSolnebex.gsGlowC.G.ToString()); element.SetAttribute("b", initSolnebex.gsGlowC.B.ToString());
                }
                else
                {
                    element.SetAttribute("k", "0"); element.SetAttribute("r", initSolnebex.gsGlowC.R.ToString());
                    element.SetAttribute("g", initSolnebex.gsGlowC.G.ToString()); element.SetAttribute("b", initSolnebex.gsGlowC.B.ToString());
                }
                globalConfXML.DocumentElement.AppendChild(element);

                node = globalConfXML.SelectSingleNode("Configuration/Image");
                try { globalConfXML.DocumentElement.RemoveChild(node); } catch { }
                element = globalConfXML.CreateElement("Image");
                // Both branches write the stored path; "non" stays the no-image marker.
                if (initSolnebex.gsImagePath == "non") { element.SetAttribute("k", "non"); }
                else
                {
                    element.SetAttribute("k", initSolnebex.gsImagePath);
                }
                globalConfXML.DocumentElement.AppendChild(element);

                node = globalConfXML.SelectSingleNode("Configuration/SpeedMenu");
                try { globalConfXML.DocumentElement.RemoveChild(node); } catch { }
                element = globalConfXML.CreateElement("SpeedMenu");
                // The active speed menu name, used at the next start to rebuild the ring from the
                // Menu folder.
                element.InnerText = initSolnebex.gsMenuName;
                globalConfXML.DocumentElement.AppendChild(element);
                globalConfXML.Save(zenveDexGlobalConf);
            }
            catch (Exception e) { Console.WriteLine("WriteConf:" + e.Message); }
        }
        /// <summary>
        /// Loads every *.2sc file in the Scin folder as an assembly and collects each exported
        /// class that implements IScin. The one whose type name equals the saved gsScin is created;
        /// if several share that name the last one wins. With no match the first type found is used
        /// and its name is stored. With no types at all the user is told, the tray icon is removed
        /// and the process exits with code 1.
        /// </summary>
        private void LoadScin()
        {
            String[] files = Directory.GetFiles(basepath + scinpath, "*.2sc");
            List<Type> types = new List<Type>();
            foreach (String file in files)
            {
                Assembly assembly = Assembly.LoadFrom(file);
                foreach (Type type in assembly.GetExportedTypes())
                {
                    if (type.IsClass && typeof(IScin.IScin).IsAssignableFrom(type))
                    {
                        types.Add(type);
                    }
                }
            }
            if (types.Count > 0)
            {
                initSolnebex.gsScinList = types;
                foreach (Type item in types)
                {
                    try
                    {
                        // Creation failures are logged per type so one broken skin does not stop
                        // the scan.
                        if (item.Name == initSolnebex.gsScin)
                        {
                            i_scin = (IScin.IScin)Activator.CreateInstance(item);
                            c_scin = (UserControl)i_scin;
                            c_scin.MouseRightButtonDown += OnContextMenu;
                        }
                    }
                    catch (Exception e) { Console.WriteLine(e.Message); }
                }
                if (c_scin == null)
                {
                    i_scin = (IScin.IScin)Activator.CreateInstance(types[0]);
                    c_scin = (UserControl)i_scin;
                    c_scin.MouseRightButtonDown += OnContextMenu;
                    initSolnebex.gsScin = types[0].Name;
                    if (c_scin == null) { Console.WriteLine("Close me"); }
                }
            }
            else
            {
                if (System.Windows.MessageBox.Show("Не найдено ни одного скина ! www.SOLTAFEN.example", "Внимание !", MessageBoxButton.OK) == MessageBoxResult.OK)
                {
                    Console.WriteLine("Close me");
                }
                trayico.Dispose(); Environment.Exit(1);
            }
            // The skin's colour set is copied into the settings, where the settings window can
            // read it.
            initSolnebex.gsColorMass = i_scin.gsColor;
            return;
        }
        /// <summary>
        /// Same scan as the startup loader, used to switch skins: on a name match the canvas is
        /// cleared, which removes the old skin and the ring inside it, and the new skin is added.
        /// When no name matches, the canvas is not cleared and the previous skin object stays in
        /// c_scin.
        /// </summary>
        private void LoadScin(String namescin)
        {
            String[] files = Directory.GetFiles(basepath + scinpath, "*.2sc");
            List<Type> types = new List<Type>();
            foreach (String file in files)
            {
                Assembly assembly = Assembly.LoadFrom(file);
                foreach (Type type in assembly.GetExportedTypes())
                {
                    if (type.IsClass && typeof(IScin.IScin).IsAssignableFrom(type))
                    {
                        types.Add(type);
                    }
                }
            }
            if (types.Count > 0)
            {
                initSolnebex.gsScinList = types;
                foreach (Type item in types)
                {
                    try
                    {
                        if (item.Name == namescin)
                        {
                            momCnv.Children.Clear();
                            i_scin = (IScin.IScin)Activator.CreateInstance(item);
                            c_scin = (UserControl)i_scin;
                            c_scin.MouseRightButtonDown += OnContextMenu;
                            momCnv.Children.Add(c_scin);
                            initSolnebex.gsScin = namescin;
                        }
                    }
                    catch (Exception e) { Console.WriteLine(e.Message); }
                }
                // This fallback only runs while no skin object exists at all; it does not add the
                // control to the canvas.
                if (c_scin == null)
                {
                    i_scin = (IScin.IScin)Activator.CreateInstance(types[0]);
                    c_scin = (UserControl)i_scin;
                    c_scin.MouseRightButtonDown += OnContextMenu;
                    if (c_scin == null) { Console.WriteLine("Close me"); }
                }
            }
            else
            {
                if (System.Windows.MessageBox.Show("Не найдено ни одного скина ! www.SOLTAFEN.example", "Внимание !", MessageBoxButton.OK) == MessageBoxResult.OK)
                {
                    Console.WriteLine("Close me");
                }
                trayico.Dispose(); Environment.Exit(1);
            }
            initSolnebex.gsColorMass = i_scin.gsColor;
            return;
        }
        /// <summary>
        /// The ring must be taken out of the old skin before the canvas is replaced, then handed to
        /// the new one; here the ring offset is gsMenuPos without the 5-pixel shift used elsewhere.
        /// </summary>
        private void ReplaceScin(String str)
        {
            i_scin.RemovChild(openCloseMenu);
            LoadScin(str);
            i_scin.ReturnCnv(openCloseMenu);
            initSolnebex.gsScin = str; initSolnebex.gsColorMass = i_scin.gsColor;
            openCloseMenu.RenderTransform = new System.Windows.Media.MatrixTransform(new System.Windows.Media.Matrix(1, 0, 0, 1, i_scin.gsMenuPos, i_scin.gsMenuPos));
            return;
        }
        private void Position(double x, double y)
        {
            Top = y; Left = x;
            PositionCorrect();
        }
        /// <summary>
        /// Clamps the window inside the primary screen; on a 1080-high screen a 300-high window
        /// with Top 900 moves to Top 780, and negative coordinates become 0.
        /// </summary>
        private void PositionCorrect()
        {
            double hght = SystemParameters.PrimaryScreenHeight;
            double wdth = SystemParameters.PrimaryScreenWidth;
            if (Top < 0) { Top = 0; }
            if (Left < 0) { Left = 0; }
            if (Top > hght - Height) { Top = hght - Height; }
            if (Left > wdth - Width) { Left = wdth - Width; }
        }
        /// <summary>
        /// Window and viewbox take the native skin size times the factor; a 200 by 300 skin at 0.6
        /// becomes 120 by 180. The window is then re-clamped because its size changed.
        /// </summary>
        private void ScinScale(double scale)
        {
            Height = i_scin.gsWH.Y * scale; Width = i_scin.gsWH.X * scale;
            viewbx.Height = i_scin.gsWH.Y * scale; viewbx.Width = i_scin.gsWH.X * scale;
            PositionCorrect();
        }
        /// <summary>
        /// Adds or removes a per-user value under the Run key, pointing at the entry assembly's
        /// location; DeleteValue with false does not throw when the value is absent.
        /// </summary>
        private void AutoStart(Boolean isAutoStart)
        {
            if (isAutoStart)
            {
                Microsoft.Win32.RegistryKey rk = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("Software\\Microsoft\\Windows\\CurrentVersion\\Run", true);
                rk.SetValue("ZenveDex 3", Assembly.GetEntryAssembly().Location);
                rk.Close();
                return;
            }
            else
            {
                Microsoft.Win32.RegistryKey rkd = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("Software\\Microsoft\\Windows\\CurrentVersion\\Run", true);
                rkd.DeleteValue("ZenveDex 3", false);
                rkd.Close();
                return;
            }
        }
        /// <summary>
        /// A drop shadow with zero depth spreads evenly around the skin as a glow; the canvas and
        /// skin margins leave room for its 20-pixel blur. Turning glow off removes the effect and
        /// margins but keeps the colour in the settings.
        /// </summary>
        private void Glow(bool isGlow, Color clr)
        {
            if (isGlow)
            {
                DropShadowEffect og = new DropShadowEffect();
                og.Color = clr;
                og.ShadowDepth = 0;
                og.BlurRadius = 20;
                og.Opacity = 0.8;
                momCnv.Margin = new Thickness(30); c_scin.Margin = new Thickness(15); c_scin.Effect = og;
                initSolnebex.gsGlowC = clr;
                return;
            }
            else
            {
                momCnv.Margin = new Thickness(0);
                c_scin.Margin = new Thickness(0);
                c_scin.Effect = null;
                return;
            }
        }
        private void TopAll(Boolean isTopMost)
        {
            Topmost = isTopMost;
        }
        /// <summary>
        /// Opens the settings window once; it gets the shared StartUP object and the current
        /// shutdown state. Each event handler applies a change to the widget and mirrors it into
        /// StartUP so OnClosed saves it.
        /// </summary>
        private void MenuOpen()
        {
            if (!isMenu)
            {
                isMenu = true;
                menu = new Menu.Menu(initSolnebex);
                // Owner keeps the settings window above the widget and closes it with the widget.
                menu.gsTimeSD = initSolnebex.gsTimeSD; menu.gsShutDown = initSolnebex.gsShut; menu.Owner = this; menu.Show();
                menu.Closed += (a, b) => { isMenu = false; return; };
                menu.ScaleEvent += (send, arg) =>
                {
                    ScinScale(arg.gsValue); initSolnebex.gsScale = arg.gsValue;
                    return;
                };
                menu.TransparentEvent += (send, arg) =>
                {
                    c_scin.Opacity = arg.gsValue; initSolnebex.gsTransparent = arg.gsValue;
                    return;
                };
                menu.autochevent += (send, arg) =>
                {
                    AutoStart(arg.gsCheck); initSolnebex.gsAutoStart = arg.gsCheck;
                    return;
                };
                menu.topchevent += (send, arg) =>
                {
                    TopAll(arg.gsCheck); initSolnebex.gsTopMost = arg.gsCheck;
                    return;
                };
                menu.glowchevent += (send, arg) =>
                {
                    Glow(arg.gsCheck, arg.gsColor); initSolnebex.gsGlow = arg.gsCheck;
                    return;
                };
                // Switching skin detaches the ring, loads the named skin, refreshes the colour
                // choices in the settings window, then repositions and reattaches the ring with
                // the same 5-pixel shift as the constructor.
                menu.ScinNameEvent += (send, arg) =>
                {
                    i_scin.RemovChild(openCloseMenu);
                    LoadScin(arg.gsScin);
                    initSolnebex.gsScin = arg.gsScin;
                    initSolnebex.gsColorMass = i_scin.gsColor;
                    menu.OnColor(i_scin.gsColor);
                    openCloseMenu.RenderTransform = new System.Windows.Media.MatrixTransform(new System.Windows.Media.Matrix(1, 0, 0, 1, i_scin.gsMenuPos - 5, i_scin.gsMenuPos - 5));
                    i_scin.ReturnCnv(openCloseMenu);
                    return;
                };
                // Recolours one part of the skin chosen by index.
                menu.colorevent += (send, arg) =>
                {
                    i_scin.SelectiveColor(arg.gsIndex, arg.gsColor);
                    return;
                };
                // Resetting colours reloads the current skin by name, reattaches the ring,
                // rebuilds the saved speed menu and subscribes the ring handlers again.
                menu.resetcolorevent += (send, arg) =>
                {
                    i_scin.RemovChild(openCloseMenu);
                    i_scin.ResetColor(); momCnv.Children.Remove(c_scin);
                    LoadScin(initSolnebex.gsScin);
                    i_scin.ReturnCnv(openCloseMenu);
                    InitSpeedMenu(initSolnebex.gsMenuName);
                    openCloseMenu.MouseEnter += OcmOnME;
                    openCloseMenu.ell.MouseLeftButtonDown += OcmOnMLD;
                    openCloseMenu.ell.MouseRightButtonDown += OcmOnMRD;
                    openCloseMenu.pref.MouseLeftButtonDown += OcmOnPref;
                    MouseLeave += OcmOnML;
                    return;
                };
                menu.ImageEvent += (send, arg) =>
                {
                    i_scin.FonImageScin(arg.gsScin); initSolnebex.gsImagePath = arg.gsScin; initSolnebex.gsImage = true;
                    return;
                };
                // Removing the image stores an empty path, which SavePrefferenceXML writes as is.
                menu.ImageDelEvent += (send, arg) =>
                {
                    i_scin.ClearImg(1); initSolnebex.gsImagePath = ""; initSolnebex.gsImage = false;
                    return;
                };
                // Prepares a hidden shutdown.exe run with -s -f -t 10, which shuts the system down
                // after 10 seconds and forces programs to close, and records the chosen time and
                // flag.
                menu.shutevent += (s, arg) =>
                {
                    shutPrc = new Process();
                    shutPrc.StartInfo.FileName = "C:\\Windows\\System32\\shutdown.exe";
                    shutPrc.StartInfo.Arguments = "-s -f -t 10";
                    shutPrc.StartInfo.CreateNoWindow = true;
                    shutPrc.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                    initSolnebex.gsTimeSD = new Point(arg.gsHor, arg.gsMin); initSolnebex.gsShut = arg.gsCheck;
                    if (arg.gsCheck)
                    {
                        // While shutdown is ticked, a timer checks every 2 seconds whether the
                        // clock has reached the chosen hour and minute; on the first match it
                        // stops itself, starts the process and waits up to 10 seconds for it to
                        // finish.
                        shutTmr = new DispatcherTimer();
                        shutTmr.Interval = TimeSpan.FromSeconds(2);
                        shutTmr.Start();
                        shutTmr.Tick += (a, b) =>
                        {
                            DateTime dt = DateTime.Now;
                            if (dt.Hour == arg.gsHor)
                            {
                                if (DateTime.Now.Minute == arg.gsMin)
                                {
                                    ((DispatcherTimer)a).Stop();
                                    shutPrc.Start();
                                    shutPrc.WaitForExit(10000);
                                    if (!shutPrc.HasExited) { shutPrc.Kill(); }
                                    shutPrc.Close();
                                }
                            }
                            return;
                        };
                    }
                    else
                    {
                        // Unticking cancels the same way as the Q key: the process is released,
                        // the timer stopped and shutdown -a run.
                        if (!arg.gsCheck)
                        {
                            if (shutPrc != null)
                            {
                                shutPrc.Close(); shutPrc.Dispose(); shutTmr.Stop();
                                Process.Start("C:\\Windows\\System32\\shutdown.exe", "-a");
                            }
                        }
                    }
                    return;
                };
                // Re-reads the alarm file after the settings window changes it.
                menu.updatealarmevent += (a, b) =>
                {
                    InitAlarm();
                    return;
                };
                return;
            }
            else { return; }
        }
        /// <summary>
        /// Opens the speed-menu settings window once; its reset replaces the last ring child, the
        /// current speed menu, with a default ring of the chosen item count.
        /// </summary>
        private void InitSpeedPrefWnd()
        {
            if (!isSpeedPreff)
            {
                SpeedPrefWnd sP = new SpeedPrefWnd();
                sP.Owner = this;
                sP.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                sP.resetevent += (s, arg) =>
                {
                    openCloseMenu.mom.Children.RemoveAt(openCloseMenu.mom.Children.Count - 1);
                    InitSpeedMenu(arg.gsCnt);
                    return;
                };
                sP.Show();
                isSpeedPreff = true;
                sP.Closed += (a, b) => { isSpeedPreff = false; return; };
            }
            return;
        }
        /// <summary>
        /// Builds a default ring of i items; a count of 0 adds nothing. The canvas is shifted 70
        /// left and 70 up, the same shift the saved-menu overload uses.
        /// </summary>
        private void InitSpeedMenu(int i)
        {
            if (i == 0) { return; }
            speedmenu = new SpeedMenuCreator(i);
            Canvas fig = speedmenu.Primeniti();
            Matrix matrix = new Matrix(1, 0, 0, 1, -70, -70);
            fig.RenderTransform = new MatrixTransform(matrix);
            openCloseMenu.mom.Children.Add(fig);
            return;
        }
        /// <summary>
        /// Rebuilds the ring from a saved menu file in the Menu folder; "none" and "non" mean no
        /// saved menu and leave the current ring in place. Image and Programm element texts are
        /// collected in file order, and the number of Programm entries sets the item count.
        /// </summary>
        private void InitSpeedMenu(String xmlfile)
        {
            FileStream xmlSt = null;
            try
            {
                if (xmlfile == "none" || xmlfile == "non") { return; }
                xmlSt = new FileStream(zenveDexFolderMenu + xmlfile + ".xml", FileMode.Open);
                XmlReader reader = XmlReader.Create(xmlSt);
                List<String> prog = new List<string>();
                List<String> img = new List<string>();
                while (reader.Read())
                {
                    if (reader.MoveToContent() == XmlNodeType.Element && reader.Name == "Image")
                    {
                        img.Add(reader.ReadElementString());
                    }
                    else if (reader.MoveToContent() == XmlNodeType.Element && reader.Name == "Programm")
                    {
                        prog.Add(reader.ReadElementString());
                    }
                }
                xmlSt.Close();
                // The current ring is the last child of mom and is replaced by the loaded one.
                openCloseMenu.mom.Children.RemoveAt(openCloseMenu.mom.Children.Count - 1);
                speedmenu = new SpeedMenuCreator(prog.Count);
                Canvas fig = speedmenu.Primeniti(img, prog);
                Matrix matrix = new Matrix(1, 0, 0, 1, -70, -70);
                fig.RenderTransform = new MatrixTransform(matrix);
                openCloseMenu.mom.Children.Add(fig);
                prog.Clear();
                img.Clear();
            }
            catch
            {
                Console.WriteLine("SpeedMenu error");
                if (xmlSt != null) { xmlSt.Close(); }
                InitSpeedMenu(speedMCnt);
            }
            return;
        }
        private void OcmOnPref(object sender, RoutedEventArgs e)
        {
            InitSpeedPrefWnd();
        }
        /// <summary>
        /// Expands the ring once per hover and detaches the skin's context-menu handler so a right
        /// click on the open ring does not build the context menu.
        /// </summary>
        private void OcmOnME(object sender, RoutedEventArgs e)
        {
            if (!isOpenSpeedMenu) { speedmenu.OpenMenu(); isOpenSpeedMenu = true; c_scin.MouseRightButtonDown -= OnContextMenu; }
        }
        /// <summary>
        /// Fades the ring out from 0.8 over 500 ms; if it was open it collapses and the
        /// context-menu handler is attached again.
        /// </summary>
        private void OcmOnML(object sender, RoutedEventArgs e)
        {
            DoubleAnimation aMenu = new DoubleAnimation();
            aMenu.Duration = TimeSpan.FromMilliseconds(500);
            aMenu.From = 0.8; aMenu.To = 0;
            Timeline.SetDesiredFrameRate(aMenu, 25);
            openCloseMenu.BeginAnimation(OpacityProperty, aMenu);
            if (isOpenSpeedMenu) { isOpenSpeedMenu = false; speedmenu.CloseMenu(); c_scin.MouseRightButtonDown += OnContextMenu; }
        }
        /// <summary>
        /// Left click on the ring centre asks whether to save the current ring; isSaveMnu keeps
        /// only one such dialog open and is cleared when it closes. OK saves under the typed name
        /// and makes it the active menu.
        /// </summary>
        private void OcmOnMLD(object sender, RoutedEventArgs e)
        {
            if (!isSaveMnu)
            {
                nameMenuWnd = new DialogWnd();
                // On close the dialog fades to 0.1 over 500 ms and the save flag is cleared.
                nameMenuWnd.Closed += (a, b) =>
                {
                    DoubleAnimation aMenu = new DoubleAnimation();
                    aMenu.Duration = new Duration(TimeSpan.FromMilliseconds(500));
                    aMenu.To = 0.1;
                    aMenu.Completed += (i, s) =>
                    {
                        nameMenuWnd.Close();
                        return;
                    };
                    Timeline.SetDesiredFrameRate(aMenu, 25);
                    nameMenuWnd.BeginAnimation(OpacityProperty, aMenu);
                    onNameMenuWndEndClick();
                    return;
                };
                nameMenuWnd.Title = "Сохранить меню?";
                nameMenuWnd.OkOrCanselEvent += (snd, arg) =>
                {
                    if (arg.gsVal)
                    {
                        onNameMenuWndOKClick();
                        initSolnebex.gsMenuName = nameMenuWnd.tbx.Text;
                    }
                    else { onNameMenuWndEndClick(); }
                    return;
                };
                nameMenuWnd.Owner = this;
                nameMenuWnd.Show();
            }
            else { return; }
            isSaveMnu = true;
        }
        /// <summary>
        /// Right click on the ring centre lists every saved menu file as a panel named without its
        /// ".xml" ending, so "work.xml" shows as "work". Left click on a panel loads it, right
        /// click deletes it.
        /// </summary>
        private void OcmOnMRD(object sender, RoutedEventArgs e)
        {
            if (!isVarMenu)
            {
                DirectoryInfo di = new DirectoryInfo(zenveDexFolderMenu);
                FileInfo[] files = di.GetFiles("*.xml"); // это нужное расширение если че мона поменять ;)
                initMenuWnd = new MenuWnd();
                initMenuWnd.Title = "Список меню";
                initMenuWnd.Owner = this;
                sp = new List<SpeedItemPanel>();
                if (files.Length > 0)
                {
                    sp.Clear();
                    foreach (FileInfo fl in files)
                    {
                        StringBuilder remName = new StringBuilder(fl.Name); remName.Remove(remName.Length - 4, 4);
                        SpeedItemPanel ss = new SpeedItemPanel(remName.ToString());
                        ss.Width = 70; ss.Height = 30;
                        sp.Add(ss);
                        ss.MouseRightButtonDown += onMenuDelClick;
                        ss.MouseLeftButtonDown += onMenuLoadClick;
                    }
                }
                else if (files.Length == 0)
                {
                    SpeedItemPanel null_ss = new SpeedItemPanel(" ");
                    null_ss.Width = 70; null_ss.Height = 30;
                    sp.Add(null_ss);
                }
                foreach (SpeedItemPanel item in sp)
                {
                    initMenuWnd.momsp.Children.Add(item);
                }
                initMenuWnd.Show(); isVarMenu = true;
                initMenuWnd.Closed += (snd, args) => { isVarMenu = false; return; };
            }
            return;
        }
        /// <summary>
        /// Deletes the file named after the clicked panel plus ".xml" and removes the panel; the
        /// active menu name in the settings is not changed.
        /// </summary>
        private void onMenuDelClick(Object sender, EventArgs e)
        {
            SpeedItemPanel de = (SpeedItemPanel)sender;
            DirectoryInfo di = new DirectoryInfo(zenveDexFolderMenu);
            FileInfo[] files = di.GetFiles();
            foreach (FileInfo itm in files)
            {
                if (itm.Name == de.gsName + ".xml")
                {
                    itm.Delete();
                    sp.Remove(de);
                    initMenuWnd.momsp.Children.Remove(de);
                }
            }
            return;
        }
        /// <summary>
        /// Makes the clicked menu the active one, rebuilds the ring from its file and closes the
        /// list.
        /// </summary>
        private void onMenuLoadClick(object sender, RoutedEventArgs e)
        {
            SpeedItemPanel load = (SpeedItemPanel)sender;
            initSolnebex.gsMenuName = load.gsName;
            InitSpeedMenu(load.gsName);
            initMenuWnd.Close();
            return;
        }
        /// <summary>
        /// Closes the save dialog and allows a new one to open.
        /// </summary>
        private void onNameMenuWndEndClick()
        {
            nameMenuWnd.Close();
            isSaveMnu = false;
        }
        /// <summary>
        /// Any file with the typed name is deleted first, then the current ring is handed to
        /// ReturnMenu under that name.
        /// </summary>
        private void onNameMenuWndOKClick()
        {
            DirectoryInfo di = new DirectoryInfo(zenveDexFolderMenu);
            FileInfo[] files = di.GetFiles("*.xml"); // это нужное расширение если че мона поменять ;)
            foreach (FileInfo itm in files)
            {
                if (itm.Name == nameMenuWnd.tbx.Text + ".xml")
                {
                    itm.Delete();
                }
            }
            speedmenu.ReturnMenu(nameMenuWnd.tbx.Text);
            nameMenuWnd.Close();
            isSaveMnu = false;
            return;
        }
        /// <summary>
        /// Reads the alarm file: the melody child gives the sound path and every other child of the
        /// root is an alarm with hor and min attributes. Times compare as HHMM numbers; at 07:05
        /// the current value is 705, so an alarm at 8:30, 830, is chosen. The first alarm in file
        /// order later than now wins; if none is later, the first alarm in the file is used.
        /// </summary>
        private void InitAlarm()
        {
            DateTime now = DateTime.Now;
            String hourNow = IntToString(now.Hour), minNow = IntToString(now.Minute);
            String TimeNow = hourNow + minNow;
            String HourStr = "", MintStr = ""; Boolean isFirst = false; Int32 alarmCnt = 0;
            if (File.Exists(alarmpath))
            {
                XmlDocument alr = new XmlDocument();
                alr.XmlResolver = null;
                alr.Load(alarmpath);
                XmlElement root = alr.DocumentElement;
                XmlNodeList nodes = root.ChildNodes;
                for (int i = 0; i < nodes.Count; i++)
                {
                    if (nodes[i].Name != "melody")
                    {
                        alarmCnt = alarmCnt + 1;
                        XmlElement xe = (XmlElement)nodes[i];
                        int cHr = Int32.Parse(xe.GetAttribute("hor"));
                        int cMn = Int32.Parse(xe.GetAttribute("min"));
                        String alarmTime = IntToString(cHr);
                        String alarmMin = IntToString(cMn);
                        alarmTime += alarmMin;
                        if (isFirst == false)
                        {
                            // On the first alarm, hour is set to the marker that the check after
                            // the loop tests; the break leaves hour holding a real alarm time
                            // instead.
                            hour = "512"; HourStr = IntToString(cHr); MintStr = IntToString(cMn);
                            isFirst = true;
                        }
                        if (Int32.Parse(alarmTime) > Int32.Parse(TimeNow))
                        {
                            hour = IntToString(cHr); mint = IntToString(cMn);
                            break;
                        }
                        else { continue; }
                    }
                    else { smelody = ((XmlElement)nodes[i]).InnerText; }
                }
                // No alarm later today was found, so the first alarm in the file is used.
                if (hour == "512") { hour = HourStr; mint = MintStr; }
            }
            // Any previous poll timer is stopped so only one timer runs after a reload.
            if (dt != null) { dt.Stop(); }
            if (alarmCnt > 0)
            {
                // A new timer is started only when the file lists at least one alarm.
                dt = new DispatcherTimer();
                dt.Interval = TimeSpan.FromSeconds(1);
                dt.Start();
                dt.Tick += (a, b) =>
                {
                    DateTime tickNow = DateTime.Now;
                    Int32 ah = 0, am = 0;
                    try
                    {
                        // If hour or mint cannot be parsed, values outside any clock hour and
                        // minute are used, so nothing fires.
                        ah = Int32.Parse(hour);
                        am = Int32.Parse(mint);
                    }
                    catch { ah = 521; am = 522; }
                    // After an alarm fires its time is remembered; while the clock is still in
                    // that minute the same alarm is skipped, and once the minute has passed the
                    // memory is cleared.
                    if (oldhour == ah && oldmin == am)
                    {
                        if (ah == tickNow.Hour && am == tickNow.Minute) { return; }
                        oldhour = -1; oldmin = -1;
                    }
                    if (ah == tickNow.Hour && am == tickNow.Minute)
                    {
                        oldhour = ah; oldmin = am;
                        // The timer is stopped and InitAlarm reloaded at the matching minute;
                        // because only times strictly later than now qualify, it moves on to the
                        // next alarm and starts a new timer.
                        mp.Stop(); dt.Stop(); InitAlarm();
                        // The melody plays at half volume and the alarm window appears only when
                        // the melody file exists; clicking the window closes it and stops the
                        // sound.
                        if (File.Exists(smelody))
                        {
                            mp.Volume = 0.5;
                            mp.Open(new Uri(smelody));
                            mp.Play();
                            mp.MediaEnded += (bb, cc) => { mp.Close(); };
                            AlarmWnd aw = new AlarmWnd(oldhour.ToString(), oldmin.ToString());
                            aw.Show();
                            aw.MouseDown += (be, bf) =>
                            {
                                aw.Close();
                                mp.Stop(); mp.Close();
                            };
                        }
                    }
                    return;
                };
            }
        }
        /// <summary>
        /// Pads a number to at least two digits, so 7 becomes "07" and 12 stays "12", which keeps
        /// HHMM values comparable.
        /// </summary>
        private String IntToString(int ih)
        {
            if (ih < 10) { return ("0" + ih); }
            else if (ih >= 10) { return ih.ToString(); }
            return "00";
        }
    }
}
