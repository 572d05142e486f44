/*
 * A round clock skin for a widget host: a one-second DispatcherTimer rewrites the hour and minute
 * digit pairs and the date text, and four colour slots recolour groups of shapes and text. The
 * constructor starts the timer and then replays each slot's saved colour from the XML file through
 * StartPrefferenseXML, which calls SelectiveColor. SelectiveColor applies a colour and also writes
 * it back through ColorXmlSave, so every restore at startup rewrites the file too. One slot index
 * links the colorMass entry, the colouring method chosen and the element name in the file.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using IScin;
using System.Xml;
using System.Windows.Media.Imaging;
using System.Collections.Generic;

namespace ScinRound
{
    /// <summary>
    /// Логика взаимодействия для TYsc.xaml
    /// </summary>
    public partial class TYsc : UserControl, IScin.IScin
    {
        /// <summary>
        /// Fixed at 1 and only read by gsPos, so every instance reports the same position.
        /// </summary>
        private int countScin = 1;
        private const int menuPos = 100;//позиция интерфейса для построения его среди элементов, стат.

        private DateTime dateTm;

        #region Colorize
        /// <summary>
        /// Same four names as the colorMass entries; the getter hands out this array itself, not a
        /// copy.
        /// </summary>
        private string[] xmlshem = { "Основной", "Дата", "Цифры", "Год" };//разновидности интерфейса
        public string[] gsXmlShem { get { return xmlshem; } }

        private SColorize[] colorMass;
        public SColorize[] gsColor { get { return colorMass; } }

        /// <summary>
        /// Resolved against the application base directory; if the Scin folder does not exist,
        /// saving fails and no colour is stored.
        /// </summary>
        private string pathcolor = AppDomain.CurrentDomain.BaseDirectory + "Scin/TYScin.xml"; 
        #endregion

        /// <summary>
        /// Reads the Width and Height properties set on the control in its XAML.
        /// </summary>
        public Point gsWH  //Метод передающий размерность интерфейса главной форме
        {
            get
            {
                return new Point(this.Width, this.Height);
            }
        }

        public TYsc()
        {
            InitializeComponent();

            tgrImg.Source = new BitmapImage(new Uri("pack://application:,,,/TYsc;component/Image/Tigr2.png"));

            // A started DispatcherTimer is held by the dispatcher, so the local variable is enough
            // to keep it ticking; the first tick, and so the first text, comes one second after
            // construction.
            DispatcherTimer timerStart = new DispatcherTimer();//таймер инициализации анимации
            timerStart.Interval = TimeSpan.FromMilliseconds(1000.0);
            timerStart.Tick += new EventHandler(MechanicsOnArrow);
            timerStart.Start();
            Loaded += (s, e) => timerStart.Start(); Unloaded += (s, e) => timerStart.Stop();

            colorMass = new SColorize[]
            {
                new SColorize(0, "Основной",    2),
                new SColorize(1, "Дата",        2),
                new SColorize(2, "Цифры",       1),
                new SColorize(3, "Год",         2),
            };

            // Runs after the array is built, because restoring goes through SelectiveColor, which
            // indexes colorMass by slot to find the element name.
            foreach (SColorize item in colorMass)
                StartPrefferenseXML(item.gsName, item.gsID);
        }

        
        /// <summary>
        /// Slot 0 colours the background gradient, 1 the date text, 2 the arrows and the digit
        /// texts, 3 the four y paths; any other index colours nothing and then throws at
        /// colorMass[i].
        /// </summary>
        public void SelectiveColor(int i, Color clr)//метод конкретной раскраски в зависимости от типа
        {
            if (i == 0)
                ColoredCnvScin(clr);
            else
                if (i == 1)
                ColoredCifScin(clr);
            else
                if (i == 2)
                ColoredArrScin(clr);
            else
                if (i == 3)
                ColoredDotScin(clr);

            // Saving here means both a user choice and a startup restore persist the colour under
            // the slot's name.
            ColorXmlSave(colorMass[i].gsName, clr);
        }

        public void ColoredCnvScin(Color clr)//метод цветового оформления фона
        {
            // Gives a vertical gradient that starts in the chosen colour at the top, turns light
            // grey just past the middle (0.53) and ends in the chosen colour at the bottom.
            Color clr1 = Color.FromRgb(200, 200, 200);

            GradientStopCollection grCor = new GradientStopCollection();
            grCor.Add(new GradientStop(clr, 0.0));
            grCor.Add(new GradientStop(clr1, 0.53));
            grCor.Add(new GradientStop(clr, 1));

            LinearGradientBrush gradBrush = new LinearGradientBrush();
            gradBrush.GradientStops = grCor;
            gradBrush.StartPoint = new Point(0.5, 0);
            gradBrush.EndPoint = new Point(0.5, 1);

            // One brush object is shared by all five paths, so they always change together.
            dot.Fill = gradBrush;
            bhor.Fill = gradBrush;
            lmin.Fill = gradBrush;
            lhor.Fill = gradBrush;
            bmin.Fill = gradBrush;
        }

        public void ColoredCifScin(Color clr)//метод цветового оформления цифр
        {
            SolidColorBrush cifBrush = new SolidColorBrush(clr);
            datetb.Foreground = cifBrush;
        }

        public void ColoredDotScin(Color clr)//метод разукрашивания центральных точек
        {
            SolidColorBrush dotBrush = new SolidColorBrush(clr);

            y1.Fill = y2.Fill = y3.Fill = y4.Fill = dotBrush;
        }

        /// <summary>
        /// The digit TextBlocks share the arrow brush, so this slot also sets the hour and minute
        /// digit colour.
        /// </summary>
        public void ColoredArrScin(Color clr)//метод раскраски стрелок
        {
            SolidColorBrush arrBrush = new SolidColorBrush(clr);
            sd1.Fill = sd2.Fill = sd3.Fill = sd4.Fill = sd5.Fill = su1.Fill = su2.Fill = su3.Fill = su4.Fill = su5.Fill = arrBrush;
            litmintb.Foreground = litlhortb.Foreground = bigmintb.Foreground = bighortb.Foreground = arrBrush;
        }

        /// <summary>
        /// Rewrites one colour element, for example Color (255, 128, 0) under slot 2 becomes an
        /// element named Цифры with R="255" G="128" B="0" inside the Scin root.
        /// </summary>
        private void ColorXmlSave(string elementname, Color c)//данные пользовательского выбора цвета интерфейса
        {
            try//Проверяем наличие файла с настройками цветов, если файла нет создаем его с заложенными данными
            {
                // Creates an empty Scin root only when the file is absent; a failure here is
                // printed, and the File.Exists check below then skips the save.
                if (!File.Exists(pathcolor))
                {
                    XmlDocument xDoc = new XmlDocument();
                    xDoc.XmlResolver = null;
                    string nullxml = "<?xml version='1.0'?><Scin></Scin>";
                    xDoc.LoadXml(nullxml);

                    xDoc.Save(pathcolor);
                }
            }
            catch (Exception e) { Console.WriteLine(e.Message); }

            XmlDocument xDocTrue = new XmlDocument();
            xDocTrue.XmlResolver = null;

            // Exceptions from loading or saving the existing file are not caught here and reach
            // the caller.
            if (File.Exists(pathcolor))
            {
                xDocTrue.Load(pathcolor);
                // If no element has this name, the node is null and the removal below throws; the
                // empty catch ignores that, so a first save just appends.
                XmlNode xn = xDocTrue.SelectSingleNode("Scin/" + elementname);//для начала удаляем старый узел из документа и записываем на его место новый, иначе документ становиться неработоспособным после пробуждения новых дат

                try//Если элемент существует он удаляеться
                { xDocTrue.DocumentElement.RemoveChild(xn); }
                catch { }

                // The new element is always appended last, so the order of elements in the file
                // follows the order of the latest saves.
                XmlElement el = xDocTrue.CreateElement(elementname);//Создаеться элемент и добавляеться в документ

                el.SetAttribute("R", c.R.ToString());
                el.SetAttribute("G", c.G.ToString());
                el.SetAttribute("B", c.B.ToString());
                xDocTrue.DocumentElement.AppendChild(el);//добавление элемента

                xDocTrue.Save(pathcolor);
            }
        }

        /// <summary>
        /// Any failure, such as a missing file, a missing element (null cast, then HasAttributes
        /// throws) or an attribute that is not a 0–255 number, is printed and leaves that slot with
        /// its current colour.
        /// </summary>
        private void StartPrefferenseXML(string str, int i)//Обращаеться к отдельному элементу с параметрами цвета из XML, и применяет их для элемента
        {
            try
            {
                XmlDocument xdoc = new XmlDocument();
                xdoc.XmlResolver = null;
                xdoc.Load(pathcolor);
                XmlNode xnd = xdoc.SelectSingleNode("Scin/" + str);
                XmlElement xel = (XmlElement)xnd;
                if (xel.HasAttributes)
                {
                    byte r = byte.Parse(xel.GetAttribute("R")), g = byte.Parse(xel.GetAttribute("G")), b = byte.Parse(xel.GetAttribute("B"));
                    SelectiveColor(i, Color.FromRgb(r, g, b));
                }
            }
            catch (Exception e) { Console.WriteLine(e.Message); }
        }

        /// <summary>
        /// Minutes and hours become digit pairs; the seconds result is not shown.
        /// </summary>
        private void MechanicsOnArrow(object sender, EventArgs e)//таймер и методы анимации интерфейса
        {
            dateTm = DateTime.Now;
            int sec = dateTm.Second, mn = dateTm.Minute, hr = dateTm.Hour;

            ParsingTime(sec);
            BigLittle blMin = ParsingTime(mn);
            BigLittle blHor = ParsingTime(hr);

            litmintb.Text = blMin.gsLit;
            bigmintb.Text = blMin.gsBig;

            litlhortb.Text = blHor.gsLit;
            bighortb.Text = blHor.gsBig;

            // Day and month are padded to two digits, for example day 5 and month 3 give "05" and
            // "03".
            string day = "", month = "";
            if (dateTm.Day < 10) day = "0" + dateTm.Day;
            else day = dateTm.Day.ToString();
            if (dateTm.Month < 10) month = "0" + dateTm.Month;
            else month = dateTm.Month.ToString();

            // The year is printed as its value minus 2000, with no padding.
            datetb.Text = day + "." + month + "." + (dateTm.Year - 2000);
        }

        /// <summary>
        /// Splits a value into tens and units digit strings, for example 47 gives Big "4" and Lit
        /// "7", and 7 gives Big "0" and Lit "7".
        /// </summary>
        private BigLittle ParsingTime(int tm)//метод парсинга, получает двузначную цифру времени и делит ее на две одозначные для удобства анимирования
        {
            BigLittle bl = new BigLittle();

            // Reads only the first two characters, which covers the 0–59 and 0–23 values the timer
            // passes.
            if (tm > 9)
            {
                bl.gsBig = tm.ToString().Substring(0, 1);
                bl.gsLit = tm.ToString().Substring(1, 1);
            }
            else
            {
                bl.gsBig = "0";
                bl.gsLit = tm.ToString().Substring(0, 1);
            }
            return bl;
        }

        /// <summary>
        /// Scales the whole canvas uniformly about its top-left corner, the default render
        /// transform origin.
        /// </summary>
        public void ScaleScin(double a) { scinCnv.RenderTransform = new ScaleTransform(a, a); }
        public void Opaq(double opq) { Opacity = opq; }
        public void RemovChild(UIElement c) { scinCnv.Children.Remove(c); }//метод удаляет элемент интерфейса
        public void ReturnCnv(UserControl cnv) { scinCnv.Children.Add(cnv); }//метод возвращает элемент интерфейса
        public void TranslateImageFon(double transX, double transY) { }
        public int gsPos { get { return countScin; } } //возвращает позицию интерфейса в общем массиве элементов
        public int gsMenuPos { get { return menuPos; } }
        public void ScaleImageFon(double scl) { }
        public void FonImageScin(string url) { }
        /// <summary>
        /// Only the file is deleted; the brushes already applied stay until the control is created
        /// again, and new instances then keep the XAML colours.
        /// </summary>
        public void ResetColor() { if (File.Exists(pathcolor)) { File.Delete(pathcolor); } }//метод удаляет файл с настройками цвета, при его сбросе
        public void ClearImg(int oneOrThree) { }
    }

    /// <summary>
    /// Holds the tens digit in gsBig and the units digit in gsLit as one-character strings.
    /// </summary>
    public struct BigLittle //Структура для парсинга
    {
        public string gsBig { get; set; }
        public string gsLit { get; set; }
    }
}
