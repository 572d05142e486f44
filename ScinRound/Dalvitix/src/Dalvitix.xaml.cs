/*
 * Drives the round watch face from one control: a one-second dispatcher timer rotates the hour,
 * minute and second hands and writes the two day digits, and four coloring methods repaint the
 * rim, dial, hands and dots with gradient brushes. Each color change also goes through
 * SelectiveColor into ColorXmlSave, which keeps one element with R, G and B attributes per part
 * under a Scin root in a local XML file. At start-up the constructor reads those elements back and
 * replays them through SelectiveColor, so stored colors are reapplied, and rewritten, before the
 * first tick. The remaining public methods scale or fade the whole canvas, add or remove child
 * controls, and load, move, scale or clear the clipped background picture.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

using IScin;
using System.Xml;
using System.IO;

namespace ScinRound
{
    public partial class Dalvitix : UserControl, IScin.IScin
    {
        #region Supporting IScin
        /// <summary>
        /// Fixed value returned through gsPos; gsMenuPos returns the constant below.
        /// </summary>
        int countScin = 2; // own position in list scins
        const int menuPos = 100;
        public string[] gsXmlShem // name element
        {
            get { return xmlshem; }
        }
        public int gsPos
        {
            get { return countScin ; }
        }
        public int gsMenuPos
        {
            get { return menuPos; }
        }
        // id, name, countChanged
        SColorize[] colorMass = new SColorize[]{ 
            new SColorize(0, "Обод", 2),
            new SColorize(1, "Циферблат", 2),
            new SColorize(2, "Стрелки", 1),
            new SColorize(3, "Точки", 2)
        }; // objects colorized

        public SColorize[] gsColor
        {
            get { return colorMass; }
        }
        /// <summary>
        /// Width and Height as set on the control in its XAML.
        /// </summary>
        public Point gsWH // Width and Height of scin;
        {
            get { return new Point(this.Width, this.Height); }
        }
        #endregion

        /// <summary>
        /// Same names as in colorMass, in the same order.
        /// </summary>
        string[] xmlshem = new string[] 
        { "Обод", "Циферблат", "Стрелки", "Точки" }; // colorized elements for save and receipt in xml
        /// <summary>
        /// The file sits in a Scin folder under the application directory; if that folder does not
        /// exist, creating the file fails and no color is saved.
        /// </summary>
        string pathcolor = AppDomain.CurrentDomain.BaseDirectory + "Scin/DoubleScin.xml";
        DateTime dateTm; // date time 

        public Dalvitix()
        {
            InitializeComponent();
            // A DispatcherTimer ticks on the UI thread, so MechanicsOnArrow can set the hands
            // directly; the hands first move on the first tick, one second after construction.
            DispatcherTimer timer = new DispatcherTimer();
            timer.Interval = TimeSpan.FromMilliseconds(1000);
            timer.Tick += new EventHandler(MechanicsOnArrow);
            timer.Start();
            Loaded += (s, e) => timer.Start(); Unloaded += (s, e) => timer.Stop();
            // Clips the background picture to a circle just larger than the 208-unit square, so
            // the picture stays inside the round face.
            EllipseGeometry el = new EllipseGeometry(new Rect(-2, -2, 212, 212));
            fonimg.Clip = el;
            // Each stored color is applied in colorMass order; a part with no stored element keeps
            // its XAML look.
            foreach (SColorize f in colorMass) // старт предпочтений цвета обьектов
            {
                StartPrefferenseXML(f.gsName, f.gsID);
                
            }
        }
        /// <summary>
        /// i must be 0 to 3, because it indexes colorMass after painting; the chosen color is saved
        /// at once, so every change survives a restart.
        /// </summary>
        public void SelectiveColor(int i, Color clr)
        {
            if (i == 0) // Обод
                ColoredCnvScin(clr);
            else if (i == 1) // Циферблат
                ColoredCifScin(clr);
            else if (i == 2) // Стрелки
                ColoredArrScin(clr);
            else if (i == 3) // Точки
                ColoredDotScin(clr);

            ColorXmlSave(colorMass[i].gsName, clr);
        }
        /// <summary>
        /// Метод окраски обода в выбранный цвет
        /// </summary>
        /// <param name="clr">Цвет для окраски</param>
        public void ColoredCnvScin(Color clr)
        {
            Color clr3 = Color.FromRgb(200, 200, 200);
            GradientStopCollection gsstp = new GradientStopCollection();
            gsstp.Add(new GradientStop(clr, 0.0));
            gsstp.Add(new GradientStop(clr3, 0.53));
            gsstp.Add(new GradientStop(clr, 1.0));
            LinearGradientBrush lgradBrush = new LinearGradientBrush();
            lgradBrush.GradientStops = gsstp;
            lgradBrush.StartPoint = new Point(0.5, 0);
            lgradBrush.EndPoint = new Point(0.5, 1);
            this.obodpath2.Fill = lgradBrush;
            
            this.smallciferb.Fill = lgradBrush;
            this.smallciferb1.Fill = lgradBrush;
            this.smallciferb2.Fill = lgradBrush;
        }

        /// <summary>
        /// With default brush settings the gradient runs from light gray in the center to the
        /// chosen color at the edge of the dial.
        /// </summary>
        public void ColoredCifScin(Color clr)
        {
            Color clr2 = Color.FromRgb(200, 200, 200);
            GradientStopCollection gsstp = new GradientStopCollection();
            gsstp.Add(new GradientStop(clr2, 0.0));
            gsstp.Add(new GradientStop(clr, 1.0));
            RadialGradientBrush rgBrush = new RadialGradientBrush();
            rgBrush.GradientStops = gsstp;
            this.ciferblatpath.Fill = rgBrush;
        }
        /// <summary>
        /// One horizontal brush for all eleven dots: the chosen color on both sides and light gray
        /// in the middle.
        /// </summary>
        public void ColoredDotScin(Color clr)
        {
            Color clr2 = Color.FromRgb(200, 200, 200);
            GradientStopCollection gs = new GradientStopCollection();
            gs.Add(new GradientStop(clr, 0.0));
            gs.Add(new GradientStop(clr2, 0.5));
            gs.Add(new GradientStop(clr, 1.0));
            LinearGradientBrush linegrad = new LinearGradientBrush();
            linegrad.GradientStops = gs;
            linegrad.StartPoint = new Point(0, 0);
            linegrad.EndPoint = new Point(1, 0);
            this.dot.Fill = linegrad;
            this.dot1.Fill = linegrad;
            this.dot2.Fill = linegrad;
            this.dot3.Fill = linegrad;
            this.dot4.Fill = linegrad;
            this.dot5.Fill = linegrad;
            this.dot6.Fill = linegrad;
            this.dot7.Fill = linegrad;
            this.dot8.Fill = linegrad;
            this.dot9.Fill = linegrad;
            this.dot10.Fill = linegrad;
        }
        /// <summary>
        /// The two arrow shapes get the plain color; the minute and hour hands get the color with a
        /// near-white stripe at 0.5 across their width, blending between 0.4 and 0.6.
        /// </summary>
        public void ColoredArrScin(Color clr)
        {
            Color clr1 = Color.FromRgb(250, 250, 250);
            SolidColorBrush arrBrush = new SolidColorBrush(clr);
            GradientStopCollection gs = new GradientStopCollection();
            gs.Add(new GradientStop(clr, 0.4));
            gs.Add(new GradientStop(clr1, 0.5));
            gs.Add(new GradientStop(clr, 0.6));
            LinearGradientBrush grad = new LinearGradientBrush();
            grad.GradientStops = gs;
            grad.StartPoint = new Point(0, 0);
            grad.EndPoint = new Point(1, 0);
            this.leftarrow.Fill = arrBrush;
            this.rightarrow.Fill = arrBrush;
            this.min.Fill = grad;
            this.hor.Fill = grad;
        }
        /// <summary>
        /// метод запись настроек цвета в xml
        /// </summary>
        private void ColorXmlSave(string elementname, Color c)
        {
            // Creates an empty Scin root document when the file is missing; a failure here is only
            // printed, and the File.Exists check below then skips saving.
            try
            {
                if (!File.Exists(pathcolor))
                {
                    XmlDocument xmlDoc = new XmlDocument();// инициализирует новый экземпляр класса XmlDocument.создается высокоуровневый XML-объект
                    string xmlString = "<?xml version='1.0'?>" +
                    "<Scin>" +
                    "</Scin>";
                    xmlDoc.LoadXml(xmlString);
                    xmlDoc.Save(pathcolor);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            XmlDocument xmlDocument = new XmlDocument();
            xmlDocument.XmlResolver = null;
            if (File.Exists(pathcolor))
            {
                xmlDocument.Load(pathcolor);

                // Looks up this part's old element; when there is none, node1 is null, RemoveChild
                // throws and the empty catch ignores it, so at most one element per part is kept.
                XmlNode node1 = xmlDocument.SelectSingleNode("Scin/" + elementname);
                try
                {
                    xmlDocument.DocumentElement.RemoveChild(node1);
                }
                catch { }
                // The new element is appended last, so the order of parts in the file follows the
                // order of their most recent changes.
                var partElement = xmlDocument.CreateElement(elementname);
                partElement.SetAttribute("R", c.R.ToString());
                partElement.SetAttribute("G", c.G.ToString());
                partElement.SetAttribute("B", c.B.ToString());
                xmlDocument.DocumentElement.AppendChild(partElement);

                xmlDocument.Save(pathcolor);
            }
        }
        
        /// <summary>
        /// старт первоначальной инициализации цветов при запуске
        /// </summary>
        /// <param name="str">Название обьекта</param>
        /// <param name="i">Идентификатор обьекта</param>
        private void StartPrefferenseXML(string str, int i)
        {
            try
            {
                // Any failure (missing file, missing element giving a null cast, unparsable
                // number) ends in the catch and leaves that part uncolored.
                XmlDocument xmlDocument = new XmlDocument();
                xmlDocument.XmlResolver = null;
                xmlDocument.Load(pathcolor);
                XmlNode partNode = xmlDocument.SelectSingleNode("Scin/" + str);

                XmlElement partElement = (XmlElement)partNode;
                if (partElement.HasAttributes)
                {
                    // Values must be 0 to 255 to parse as bytes.
                    byte r = byte.Parse(partElement.GetAttribute("R"));
                    byte g = byte.Parse(partElement.GetAttribute("G"));
                    byte b = byte.Parse(partElement.GetAttribute("B"));

                    // Going through SelectiveColor writes the same color back to the file, so
                    // every start-up rewrites each stored element.
                    SelectiveColor(i, Color.FromRgb(r, g, b));
                };
            }
            catch (Exception ex)
            { Console.WriteLine(ex.Message); }
        }
        /// <summary>
        /// сброс предыдущих пользовательских настроек
        /// </summary>
        public void ResetColor()
        {
            if (File.Exists(pathcolor))
                File.Delete(pathcolor);
        }
        // base UC & files
        public void ScaleScin(double a)
        {
            // Scales the inner canvas about its top-left corner; the control's own size is not
            // changed.
            this.scinCnv.RenderTransform = new ScaleTransform(a, a);
        }
        public void Opaq(double opq)
        {
            this.Opacity = opq;
        }
        public void RemovChild(UIElement c)
        {
            this.scinCnv.Children.Remove(c);
        }
        /// <summary>
        /// добавление элемента в канвас
        /// </summary>
        public void ReturnCnv(UserControl cnv)
        {
           this.scinCnv.Children.Add(cnv);
          
        }
        /// <summary>
        /// Because the clip is set in the picture's own coordinates, it is shifted by the opposite
        /// of the translation to keep the circle fixed on the face: transX 10 gives a clip
        /// rectangle starting at x -12.
        /// </summary>
        public void TranslateImageFon(double transX, double transY)
        {
            this.fonimg.RenderTransform = new TranslateTransform(transX, transY);
            EllipseGeometry el = new EllipseGeometry(new Rect(-transX - 2, - transY - 2, 212, 212));
            fonimg.Clip = el;
        }
        public void ScaleImageFon(double scl)
        {
            // The rectangle is anchored so its bottom-right corner stays at (800, 800): scl 1
            // gives (0, 0, 800, 800), scl 0.5 gives (-400, -400, 400, 400).
            fonImg.Rect = new Rect(-(800-scl*800), -(800 - scl * 800), scl * 800, scl * 800);
        }
        public void FonImageScin(string url)
        {
            // Strings of four characters or fewer clear the picture; a bitmap that fails to load
            // also clears it.
            if (url.Length > 4)
            {
                try

                {
                    Uri imageSource = new Uri(url);

                    BitmapImage newBitmapImage = new BitmapImage(imageSource);
                    fonImg.ImageSource = newBitmapImage;
                }
                catch
                { fonImg.ImageSource = null; }
            }
            else
            {
                fonImg.ImageSource = null;
            }
        }
        public void ClearImg(int oneOrThree)
        {
            // Any value other than 1 leaves the picture unchanged.
            if (oneOrThree == 1)
                this.fonImg.ImageSource = null;
        }
        /// <summary>
        /// Таймер - обраблтывает движение стрелок и циферблата
        /// </summary>
        private void MechanicsOnArrow(object sender, EventArgs e)
        {
            // The time is read fresh on every tick, so a late tick does not make the hands drift.
            dateTm = DateTime.Now;
            int day = dateTm.Day;
            if (day < 10)
            {
                this.grandDay.Text = "0";
                this.littleDay.Text = day.ToString();
            }
            else
            {
                // Splits the day into tens and units: 27 gives residue 7 and r (27 - 7) / 10 = 2.
                int residue = day % 10, r = (day - residue) / 10;
                this.grandDay.Text = r.ToString();
                this.littleDay.Text = residue.ToString();
            }
            // Hour is 0 to 23, so afternoon angles pass 360, which draws the same as 12 hours
            // earlier: 14 gives 420, drawn as 60 degrees.
            double horAngle = dateTm.Hour * 30;
            double minAngle = dateTm.Minute * 6;
            double secAngle = dateTm.Second * 6;
            // плавные позиции
            if (dateTm.Minute >= 15 && dateTm.Minute < 30)
            {
                horAngle += 7.5;
            }
            else if (dateTm.Minute >= 30 && dateTm.Minute < 45)
            {
                horAngle += 15;
            }
            else if (dateTm.Minute >= 45)
            {
                horAngle += 22.5;
            }

            // Each hand and its paired white path get the same angle so they turn together; each
            // transform rotates about the path's own origin.
            this.hor.RenderTransform = new RotateTransform(horAngle);
            this.whithor.RenderTransform = new RotateTransform(horAngle);


            this.min.RenderTransform = new RotateTransform(minAngle);
            this.whitmin.RenderTransform = new RotateTransform(minAngle);

            this.sec.RenderTransform = new RotateTransform(secAngle);
          
        }
    }
}
