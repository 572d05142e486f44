/*
 * Implements the clock skin as a WPF user control. The constructor starts a one-second timer that
 * rotates the hour, minute and second hand canvases to the current time. Colourable parts are
 * numbered 0 to 3: SelectiveColor sends each number to a brush-building method and then writes the
 * colour into the XML file at pathcolor under a root Scin element, using the part name as the
 * element name. At startup StartPrefferenseXML reads each saved colour back through
 * SelectiveColor, so every load also rewrites that colour. The background picture methods all act
 * on the fonImg image and the fonImg drawing inside it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Xml;
using System.IO;
using IScin;

namespace ScinRound
{
    /// <summary>
    /// Логика взаимодействия для OrientScin.xaml
    /// </summary>
    public partial class OrientScin : System.Windows.Controls.UserControl, IScin.IScin
    {
        public string[] gsXmlShem
        {
            get { return xmlshem; }
        }

        /// <summary>
        /// Fixed at 3 and exposed through gsPos; nothing here changes it.
        /// </summary>
        private int countScin = 3;
        public int gsPos
        {
            get { return countScin; }
        }

        private const int menuPos = 110;
        public int gsMenuPos
        {
            get { return menuPos; }
        }

        /// <summary>
        /// Overwritten on every tick before use, so its initial value is never shown.
        /// </summary>
        DateTime dateTm = new DateTime();//переменные под секунды минуты часы для стрелок

        /// <summary>
        /// Each entry's ID equals its array index and the i that SelectiveColor takes; gsName
        /// becomes the XML element name, so it must be a valid XML name.
        /// </summary>
        private IScin.SColorize[] colorMass;
        public IScin.SColorize[] gsColor
        {
            get { return colorMass; }
        }

        public Point gsWH
        {
            get { return new Point(this.Width, this.Height); }
        }

        /// <summary>
        /// Same names in the same order as colorMass.
        /// </summary>
        private string[] xmlshem = new string[]{"Корпус",
                                          "Циферблат",
                                          "Стрелки",
                                          "Цифры"};
        private string pathcolor = String.Concat(System.AppDomain.CurrentDomain.BaseDirectory, @"Scin/OrientScin.xml");

        public OrientScin()
        {
            InitializeComponent();
           //запуск по тикам стрелок часов
            DispatcherTimer myDispatcherTimer = new DispatcherTimer();
            // Each tick reads DateTime.Now itself, so a late tick still shows the current time;
            // the hands simply jump once per second.
            myDispatcherTimer.Interval = TimeSpan.FromMilliseconds(1000);
            myDispatcherTimer.Tick += new EventHandler(MechanicsOnArrow);
            myDispatcherTimer.Start();
            Loaded += (s, e) => myDispatcherTimer.Start(); Unloaded += (s, e) => myDispatcherTimer.Stop();

            // Starting clip of 215 by 215 at the origin; TranslateImageFon swaps it for a 212
            // square at (-2,-2).
            RectangleGeometry grup = new RectangleGeometry(new Rect(0, 0, 215, 215));
            fonimg.Clip = grup;


            colorMass = new IScin.SColorize[] 
            {
                new IScin.SColorize(0, "Корпус", 2),
                new IScin.SColorize(1, "Циферблат", 2),
                new IScin.SColorize(2, "Стрелки", 1),
                new IScin.SColorize(3, "Цифры", 2),
            };
            
            // Must run after InitializeComponent and after colorMass is set, because
            // SelectiveColor changes named elements and reads colorMass[i].gsName.
            foreach (IScin.SColorize cm in colorMass)
            {
                StartPrefferenseXML(cm.gsName, cm.gsID);
            }
        }

        #region Окружение

        /// <summary>
        /// i must be 0 to 3; any other value changes no brush and then indexes past the end of
        /// colorMass.
        /// </summary>
        public void SelectiveColor(int i, System.Windows.Media.Color clr)
        {
            if (i == 0)
            {
                ColoredCnvScin(clr);
            }
            else if (i == 1)
            {
                ColoredCifScin(clr);
            }
            else if (i == 2)
            {
                ColoredArrScin(clr);
            }
            else if (i == 3)
            {
                ColoredDotScin(clr);
            }
            ColorXmlSave(this.colorMass[i].gsName, clr);
        }

        //последующие 4 метода для корпуса, заполнения окатыша часов для фона, стрелок и точек
        public void ColoredCnvScin(System.Windows.Media.Color clr)
        //раскраска корпуса часов
        {
           // The chosen colour sits at both ends with fixed grey at 0.53, running from left to
           // right across the part's bounding box, which gives a metallic sheen.
           Color colr = Color.FromRgb(180, 180, 180);
            GradientStopCollection gsc = new GradientStopCollection();
            gsc.Add(new GradientStop(clr, 0));
            gsc.Add(new GradientStop(colr, 0.53));
            gsc.Add(new GradientStop(clr, 1));

            LinearGradientBrush lgr = new LinearGradientBrush();
            lgr.GradientStops = gsc;

            lgr.StartPoint = new Point(0, 0);
            lgr.EndPoint = new Point(1,0);


            this.korpbackpth.Fill = lgr;
        }

        public void ColoredCifScin(System.Windows.Media.Color clr)
        //раскраска окатыша для фона часов
        {
            // Same stops as the case, but running from top to bottom (0.5,0 to 0.5,1), so the dial
            // band is horizontal.
            Color colr = Color.FromRgb(180,180,180);
            GradientStopCollection gsc = new GradientStopCollection();
            gsc.Add(new GradientStop(clr, 0));
            gsc.Add(new GradientStop(colr, 0.53));
            gsc.Add(new GradientStop(clr, 1));
               
            LinearGradientBrush lgr = 
                new LinearGradientBrush();
             lgr.GradientStops = gsc;
             lgr.StartPoint = new Point(0.5, 0);
             lgr.EndPoint = new Point(0.5, 1);
             this.korppth.Fill = lgr;
        }
        
        public void ColoredDotScin(System.Windows.Media.Color clr)
        //раскраска точек на фоне часов
        {
            // A lighter grey falls exactly at the middle; one brush instance is shared by all
            // three numeral paths.
            Color colr = Color.FromRgb(200, 200, 200);
            GradientStopCollection gsc = new GradientStopCollection();
            gsc.Add(new GradientStop(clr, 0));
            gsc.Add(new GradientStop(colr, 0.50));
            gsc.Add(new GradientStop(clr, 1));

            LinearGradientBrush lgr =
                new LinearGradientBrush();
            lgr.GradientStops = gsc;
            lgr.StartPoint = new Point(0, 0);
            lgr.EndPoint = new Point(1, 0);
            this.numb.Fill = this.numb2.Fill = this.numb3.Fill = lgr;
        }

        public void ColoredArrScin(System.Windows.Media.Color clr)
        //раскраска стрелок часов
        {
            // The stops leave solid colour below 0.4 and above 0.6, with a near-white stripe
            // peaking at 0.5. The same collection drives the radial brush, so round hub parts get
            // a bright ring halfway out from the centre.
            Color colr = Color.FromRgb(250, 250, 250);
            
            SolidColorBrush soldbr = new SolidColorBrush(clr);

            GradientStopCollection gsc = new GradientStopCollection();
            gsc.Add(new GradientStop(clr, 0.4));
            gsc.Add(new GradientStop(colr, 0.5));
            gsc.Add(new GradientStop(clr, 0.6));

            LinearGradientBrush lgr = new LinearGradientBrush();
            lgr.GradientStops = gsc;
            lgr.StartPoint = new Point(0, 0);
            lgr.EndPoint = new Point(1, 0);
            this.mina.Fill = lgr;
            this.hora.Fill = lgr;
            this.seca.Fill = lgr;

            RadialGradientBrush rgb = new RadialGradientBrush();
            rgb.GradientStops=gsc;
            this.hora1.Fill = rgb;
            this.seca1.Fill = rgb;
            this.seca2.Fill = rgb;
        }

        /// <summary>
        /// First ensures the file exists with an empty Scin root, logging any failure to create it.
        /// It then replaces the part's element, so each name keeps one element holding decimal R, G
        /// and B bytes.
        /// </summary>
        private void ColorXmlSave(string elementname, System.Windows.Media.Color c)
        //сохранение цвета
        {
            try
            {
                if (!System.IO.File.Exists(this.pathcolor))
                {
                    XmlDocument xDoc1 = new XmlDocument();
                    string xmlStr1 = "<?xml version='1.0'?><Scin></Scin>";
                    xDoc1.LoadXml(xmlStr1);
                    xDoc1.Save(this.pathcolor);
                }
            }
            catch (Exception e) { Console.WriteLine(e.Message); }

            XmlDocument xDoc = new XmlDocument();
            // With no resolver, no external resources such as DTDs are fetched while loading.
            xDoc.XmlResolver = null;
            if (System.IO.File.Exists(this.pathcolor))
            {//если файл существует, сохраняем елемент с текущим цветом
                xDoc.Load(this.pathcolor);
                XmlNode namenode = xDoc.SelectSingleNode("Scin/" + elementname);
                // On the first save of a part SelectSingleNode finds nothing and RemoveChild
                // throws; the empty catch lets the new element be appended anyway.
                try
                {
                    xDoc.DocumentElement.RemoveChild(namenode);
                }
                catch
                {; }
                XmlElement scinnode = xDoc.CreateElement(elementname);
                scinnode.SetAttribute("R", c.R.ToString());
                scinnode.SetAttribute("G", c.G.ToString());
                scinnode.SetAttribute("B", c.B.ToString());
                xDoc.DocumentElement.AppendChild(scinnode);
                xDoc.Save(this.pathcolor);

            }
        }
        
        /// <summary>
        /// A missing file, a missing element (a null cast), or an attribute that isn't a number
        /// from 0 to 255 all end in the catch, which logs the error. That part then keeps its XAML
        /// look. An element with R="10" G="20" B="30" for ID 0 calls SelectiveColor(0, 10/20/30).
        /// </summary>
        private void StartPrefferenseXML(string str, int i)
        //чтение по всем тегам с указаными элементами и их запись
        {
            try
            {
                XmlDocument xDoc = new XmlDocument();
                xDoc.XmlResolver = null;
                xDoc.Load(this.pathcolor);
                XmlNode namenode = xDoc.SelectSingleNode("Scin/" + str);
                XmlElement e = (XmlElement)namenode;
                if (e.HasAttributes)
                {
                    byte r, g, b;
                    r = byte.Parse(e.GetAttribute("R"));
                    g = byte.Parse(e.GetAttribute("G"));
                    b = byte.Parse(e.GetAttribute("B"));
                    this.SelectiveColor(i, System.Windows.Media.Color.FromRgb(r, g, b));
                }
            }
            catch (Exception e)
            {
                System.Console.WriteLine(e.Message);
            }
       }
        
        /// <summary>
        /// Only the file is deleted; brushes already on screen keep their colours until the control
        /// is created again and finds no saved colours.
        /// </summary>
        public void ResetColor()
        //удаляет файл XML с сохраненными цветами
        {
            if (File.Exists(this.pathcolor))
            {
                File.Delete(this.pathcolor);
            }
        }

        #endregion

        #region Animations
         /// <summary>
         /// Replaces any earlier transform, so scaling is absolute rather than cumulative, about
         /// the canvas's top-left corner.
         /// </summary>
         public void ScaleScin(double a)
         //маштабирование циферблата
        {
            scinCnv.RenderTransform = new ScaleTransform(a, a);
        }

        public void Opaq(double opq)
         //прозрачность
        {
            this.Opacity = opq;
        }
        #endregion

        #region Добавление/удаление

        public void RemovChild(UIElement c)
         //удаление циферблата из координат канваса
        {
            scinCnv.Children.Remove(c);
        }

        /// <summary>
        /// WPF throws if the control passed in already has another parent.
        /// </summary>
        public void ReturnCnv(UserControl cnv)
        //заново добавляет этот циферблат
        {
            scinCnv.Children.Add(cnv);
        }

            
        /// <summary>
        /// Offsets are absolute; each call replaces both the transform and the clip.
        /// </summary>
        public void TranslateImageFon(double transX, double transY)
        //translate картинки для фона часов
        {
            fonimg.RenderTransform = new TranslateTransform(transX, transY);

            RectangleGeometry grup = new RectangleGeometry(new Rect(-2, -2, 212, 212));
            fonimg.Clip = grup;
        }
        
        public void ScaleImageFon(double scl)
        //маштабирование картинки для фона циферблата
        {
            // The 800-unit square scales about its bottom-right corner: scl=1 gives (0,0,800,800),
            // and scl=0.5 gives (-400,-400,400,400). A negative scl makes the width negative, and
            // Rect throws.
            fonImg.Rect = new Rect(-(800 - scl * 800), -(800 - scl * 800), scl * 800, scl * 800);
        }

        public void FonImageScin(string url)
        //подгрузка картинки для фона циферблата
        {
            // Strings of four characters or fewer clear the picture; a malformed or relative path
            // clears it too.
            if (url.Length > 4)
            {
                
                try
                {
                Uri uriSource = new Uri(url);
                
                BitmapImage bmImg = new BitmapImage(uriSource);
                fonImg.ImageSource = bmImg;
                }
                catch { fonImg.ImageSource = null; }
                
            }
            else fonImg.ImageSource = null;
        }

        /// <summary>
        /// Only 1 clears the background; any other value does nothing.
        /// </summary>
        public void ClearImg(int oneOrThree)
        //очистка 1 или 3 (фон или окатыш) картинки
        {
            if (oneOrThree == 1) fonImg.ImageSource = null;
        }
        #endregion

       
        /// <summary>
        /// Hour uses the 24-hour value, so 15:00 gives 450 degrees, which looks the same as 90. The
        /// hour hand also moves 7.5 degrees per full quarter hour. At 14:40:20 this gives Hor
        /// 420+15=435, Min 240 and Sec 120. Each RotateTransform turns its canvas about that
        /// canvas's own origin.
        /// </summary>
        private void MechanicsOnArrow(object sender, EventArgs e)
        //метод для реализации механизма стрелок при нехватке стороннего ПО
        
        {
            dateTm = DateTime.Now;
            double Hor = dateTm.Hour * 30, Min = dateTm.Minute * 6, Sec = dateTm.Second * 6;
            //занесение часов минут секунд в переменные и расчет поворота по соответствующей
            //шкале.
            if (dateTm.Minute >= 15 && dateTm.Minute < 30) Hor += 7.5;
            else if (dateTm.Minute >= 30 && dateTm.Minute < 45) Hor += 15;
            else if (dateTm.Minute >= 45) Hor += 22.5;
            this.horarr.RenderTransform = new RotateTransform(Hor);
            this.minarr.RenderTransform = new RotateTransform(Min);
            this.secarr.RenderTransform = new RotateTransform(Sec);
        }


        
    }
}
