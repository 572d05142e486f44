/*
 * Draws a round analog clock in WPF and keeps its hands on the current time: a 250 ms dispatcher
 * timer rotates the hour, minute and second hand canvases on each tick. Four elements are
 * recoloured by index through SelectiveColor, which repaints the matching shapes and then writes
 * the colour as R, G, B attributes into an XML file in the Scin folder beside the application. The
 * constructor reads that file and sends each stored colour back through SelectiveColor, so loading
 * also rewrites the file. A background picture can be loaded from a path, moved, scaled and
 * clipped to a circle.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.Windows.Markup;
using System.IO;
using System.Windows.Media.Animation;
using System.Xml;






namespace ScinRound
{
    /// <summary>
    /// Взаимодействие
    /// </summary>
    public partial class LoveScin : UserControl, IScin.IScin
    {

        /// <summary>
        /// Set on every timer tick and read only inside MechanicsOnArrow.
        /// </summary>
        private DateTime dateTm;

        private int countScin = 4;

        const int menuPos = 92;

        private string[] xmlshem = { "Циферблат", "Стрелки", "Точки", "Цифры" };
        public string[] gsXmlShem
        {
            get { return this.xmlshem; }
        }

        /// <summary>
        /// Each entry's index must equal its ID, because stored colours are replayed by ID and
        /// SelectiveColor then looks up colorMass by that index to get the XML element name.
        /// </summary>
        private IScin.SColorize[] colorMass;
        public IScin.SColorize[] gsColor
        {
            get { return this.colorMass; }
        }

        public Point gsWH
        {
            get
            {
                // Width and Height are set on the control in its XAML.
                return new Point(
                    this.Width,
                    this.Height);
            }
        }

        // XML цвета
        string pathcolor = AppDomain.CurrentDomain.BaseDirectory + "Scin/LoveScin.xml";


        //
        // Перечень цветоизменяемых элементов
        //
        public LoveScin()
        {
            InitializeComponent();

            // Механика стрелок
            DispatcherTimer tmr = new DispatcherTimer();
            // The hands move in whole seconds, so a quarter-second interval shows each new second
            // within 250 ms of it starting.
            tmr.Interval = TimeSpan.FromMilliseconds(250);
            tmr.Tick += new EventHandler(MechanicsOnArrow);
            tmr.Start();
            Loaded += (s, e) => tmr.Start(); Unloaded += (s, e) => tmr.Stop();

            #region Цифровой блок
            colorMass = new IScin.SColorize[]{

                new IScin.SColorize(0, "Циферблат", 2),

                new IScin.SColorize(1, "Стрелки", 1),

                new IScin.SColorize(2, "Точки", 2),

                new IScin.SColorize(3, "Цифры", 2)
                
            #endregion
            };

            // Must run after colorMass is assigned, since SelectiveColor reads it; a missing file
            // or element only prints a message and keeps the XAML colours.
            foreach (IScin.SColorize s in colorMass)
            {
                // Запрос на изменение схемы по данным из XML
                StartPrefferenseXML(s.gsName, s.gsID);
            }
        }


        public void SelectiveColor(int i, Color clr)
        {
            if (i == 4)
            {
                ColoredCnvScin(clr);
            }
            else if (i == 0)
            {
                ColoredCifScin(clr);
            }
            else if (i == 1)
            {
                ColoredArrScin(clr);
            }
            else if (i == 2)
            {
                ColoredDotScin(clr);
            }
            else if (i == 3)
            {
                ColoredNumScin(clr);
            }
            // Saving after repainting leaves the file holding the last colour chosen for each
            // element.
            ColorXmlSave(colorMass[i].gsName, clr);
        }

        public void ColoredCnvScin(Color clr)
        {
        }

        public void ColoredCifScin(Color clr)
        {

            // Radial brush with the chosen colour at the centre (offset 0) fading to dark grey at
            // the rim (offset 1).
            Color color = Color.FromRgb(50, 50, 50);
            GradientStopCollection gsc = new GradientStopCollection();
            gsc.Add(new GradientStop(color, 1));
            gsc.Add(new GradientStop(clr, 0));
            RadialGradientBrush rga = new RadialGradientBrush();
            rga.GradientStops = gsc;
            NumberGuard.Fill = rga;
        }



        public void ColoredDotScin(Color clr)
        {
            // The chosen colour sits at the centre and edge of each dot, with a light grey ring at
            // offset 0.53.
            Color color = Color.FromRgb(200, 200, 200);
            GradientStopCollection gsc = new GradientStopCollection();
            gsc.Add(new GradientStop(clr, 0));
            gsc.Add(new GradientStop(color, 0.53));
            gsc.Add(new GradientStop(clr, 1));
            RadialGradientBrush rga = new RadialGradientBrush();
            rga.GradientStops = gsc;
            d1.Fill = d2.Fill = d3.Fill = d4.Fill = d5.Fill = d6.Fill = d7.Fill = d8.Fill = rga;
        }

        public void ColoredArrScin(Color clr)
        {
            // Horizontal gradient, left to right: solid colour up to 0.4, near-white highlight at
            // 0.5, solid colour again from 0.6, giving a bright stripe down the middle of each
            // hand.
            Color clr1 = Color.FromRgb(250, 250, 250);
            GradientStopCollection gsc = new GradientStopCollection();
            gsc.Add(new GradientStop(clr, 0.4));
            gsc.Add(new GradientStop(clr1, 0.5));
            gsc.Add(new GradientStop(clr, 0.6));
            LinearGradientBrush lg = new LinearGradientBrush();
            lg.GradientStops = gsc; lg.StartPoint = new Point(0, 0); lg.EndPoint = new Point(1, 0);

            horpth.Fill = minpth.Fill = secpth.Fill = lg;
        }

        public void ColoredNumScin(Color clr)
        {
            SolidColorBrush scb = new SolidColorBrush(clr);
            // Only the numerals 1, 2, 3, 6 and 9 take this brush.
            num9.Fill = num6.Fill = num3.Fill = num2.Fill = num1.Fill = scb;
        }

        private void ColorXmlSave(string elementname, Color c)
        {
            XmlDocument emptyDoc;
            string emptyXml;
            try
            {
                // Writes an empty Scin root so that the later Load and DocumentElement calls have
                // a document to work on.
                if (!File.Exists(pathcolor))
                {
                    emptyDoc = new XmlDocument();
                    emptyXml = "<?xml version='1.0'?><Scin></Scin>";
                    emptyDoc.LoadXml(emptyXml);
                    emptyDoc.Save(pathcolor);
                }
            }
            catch (Exception exep)
            {
                Console.WriteLine(exep.Message);
            }
            XmlDocument doc = new XmlDocument();
            // With no resolver, external DTDs and entities are not fetched while loading.
            doc.XmlResolver = null;
            if (File.Exists(pathcolor))
            {
                doc.Load(pathcolor);
                // If the element is not there yet, RemoveChild fails and the empty catch ignores
                // it, so the first save for an element just appends it.
                XmlNode delNode = doc.SelectSingleNode("Scin/" + elementname);
                try
                {
                    doc.DocumentElement.RemoveChild(delNode);
                }
                catch { }
                // For example, pure red on the dial is saved as an element named Циферблат with
                // R="255" G="0" B="0".
                XmlElement newNode = doc.CreateElement(elementname);
                newNode.SetAttribute("R", c.R.ToString());
                newNode.SetAttribute("G", c.G.ToString());
                newNode.SetAttribute("B", c.B.ToString());
                doc.DocumentElement.AppendChild(newNode);
                doc.Save(pathcolor);
            }
        }

        private void StartPrefferenseXML(string str, int i)
        {

            try
            {
                XmlDocument xdoc = new XmlDocument();
                xdoc.XmlResolver = null;
                // A missing file, a missing element (elem is then null) or a bad number all end in
                // the catch below, leaving the colour unchanged.
                xdoc.Load(this.pathcolor);
                XmlNode node = xdoc.SelectSingleNode("Scin/" + str);
                XmlElement elem = (XmlElement)node;
                if (elem.HasAttributes)
                {
                    // byte.Parse takes 0–255 only; a larger value throws and is caught below.
                    byte r = byte.Parse(elem.GetAttribute("R"));
                    byte g = byte.Parse(elem.GetAttribute("G"));
                    byte b = byte.Parse(elem.GetAttribute("B"));

                    SelectiveColor(i, Color.FromRgb(r, g, b));
                }
            }
            catch (Exception exep) { Console.WriteLine(exep.Message); }
        }


        public void ResetColor()
        {
            if (File.Exists(pathcolor))
            {
                // This removes only the saved colours; the brushes now on screen stay until the
                // control is created again.
                File.Delete(pathcolor);
            }
        }




        //
        // Уникальные функции ранга
        //
        public void ScaleScin(double a)
        {
            // With no centre given, scaling is about the canvas's top-left corner, so the face
            // grows right and down.
            scinCnv.RenderTransform = new ScaleTransform(a, a);
        }

        public void Opaq(double opq)
        {
            this.Opacity = opq;
        }

        public void RemovChild(UIElement c)
        {
            scinCnv.Children.Remove(c);
        }

        public void ReturnCnv(UserControl cnv)
        {

            scinCnv.Children.Add(cnv);
        }


        public void TranslateImageFon(double transX, double transY)
        {
            // The clip is in the image's own coordinates, applied before the translation, so
            // subtracting the offset keeps the 350×350 circle fixed at (30,30) on screen; for a
            // shift of (20,10) the clip starts at (10,20).
            fonimg.RenderTransform = new TranslateTransform(transX, transY);
            EllipseGeometry clp = new EllipseGeometry(new Rect(-transX + 30, -transY + 30, 350, 350));

            fonimg.Clip = clp;
        }

        public void ScaleImageFon(double scl)
        {
            // For scl = 1 the rectangle is (0,0,800,800); for scl = 0.5, o = 400 and it becomes
            // (-400,-400,400,400).
            double o = 800 - scl * 800;
            fonImg.Rect = new Rect(-o, -o, scl * 800, scl * 800);
        }

        public void FonImageScin(string url)
        {
            // A path of four characters or fewer, empty included, clears the picture; an exception
            // while creating the bitmap clears it too.
            if (url.Length > 4)
            {
                try
                {
                    Uri u = new Uri(url);
                    BitmapImage bmg = new BitmapImage(u);
                    fonImg.ImageSource = bmg;
                }
                catch { fonImg.ImageSource = null; }
            }
            else fonImg.ImageSource = null;
        }

        public void ClearImg(int oneOrThree)
        {
            // Only the value 1 clears the picture; every other value leaves it as it is.
            if (oneOrThree == 1)
                fonImg.ImageSource = null;
        }

        //
        // Механика стрелок
        //
        private void MechanicsOnArrow(object sender, EventArgs e)
        {
            dateTm = DateTime.Now;
            // Переводим полученое время в градусы
            double hor_ = dateTm.Hour * 30;
            double min_ = dateTm.Minute * 6;
            double sec_ = dateTm.Second * 6;

            // The hour hand moves in 7.5-degree quarter-hour steps rather than smoothly; at 14:40
            // it gets 420 + 15 = 435 degrees, drawn as 75.
            if (dateTm.Minute >= 15 && dateTm.Minute < 30)
            {
                hor_ += 7.5;
            }
            else if (dateTm.Minute >= 30 && dateTm.Minute < 45)
            {
                hor_ += 15;
            }
            else if (dateTm.Minute >= 45)
            {
                hor_ += 22.5;
            }
            // A new transform on each tick replaces the previous rotation instead of adding to it.
            hor.RenderTransform = new RotateTransform(hor_);
            min.RenderTransform = new RotateTransform(min_);
            sec.RenderTransform = new RotateTransform(sec_);
        }


        //
        // Реализация интерфейса
        //
        public int gsPos
        {
            // Fixed at 4; nothing in this class changes it.
            get { return this.countScin; }
        }

        public int gsMenuPos
        {
            get { return menuPos; }
        }
    }
}
