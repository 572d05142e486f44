/*
 * Round clock skin that shows the time on six seven-segment style digits, the date as text and a
 * five-dot running light, and lets a host recolour four groups of shapes. A one-second
 * DispatcherTimer drives MechanicsOnArrow, which writes the date texts, moves the dot light and
 * hands seconds, minutes and hours to the Split methods. Those split each value into tens and
 * units and dim or light seven shapes per digit. The constructor builds colorMass and replays each
 * slot's saved colour through StartPrefferenseXML into SelectiveColor. SelectiveColor applies the
 * colour and writes it back through ColorXmlSave, so every restore at startup also rewrites the
 * XML file, and one slot index ties together the colorMass entry, the colouring method and the
 * element name in the file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.Windows.Threading;
using System.Xml;
using IScin;




namespace ScinRound
{
    public partial class DoubleScin : UserControl, IScin.IScin
    {
        /// <summary>
        /// Fixed at 2 and only read by gsPos, so every instance reports the same value.
        /// </summary>
        int countScin = 2; // Число интерфейсов цветности
        /// <summary>
        /// Returned unchanged by gsMenuPos.
        /// </summary>
        const int menuPos = 105; // Позиция меню цветности
        /// <summary>
        /// Same four names, in the same order, as the colorMass entries; gsXmlShem hands out this
        /// array itself, not a copy.
        /// </summary>
        string[] xmlshem = { "Корпус", "Циферблат", "Дата", "Индикатор" };
        /// <summary>
        /// Resolved against the application base directory; if the Scin folder does not exist, the
        /// file cannot be created and no colour is stored.
        /// </summary>
        string pathcolor = AppDomain.CurrentDomain.BaseDirectory + "Scin/FutScin.xml";
        /// <summary>
        /// Indexed by month minus one, so months 1–12 map to entries 0–11; the entries are shown
        /// exactly as stored, spaces included.
        /// </summary>
        string[] montharr = { "January", "Februar", " March ", " April ", "  May  ", "  June ", "  July ", "August", "Septemb", "October", "Novemb", "Decemb" };
        DateTime dateTm;
        /// <summary>
        /// Entry i holds the name that ColorXmlSave uses for slot i.
        /// </summary>
        SColorize[] colorMass;
        System.Windows.Shapes.Path[] dotpth;
        /// <summary>
        /// Index of the dot currently shown red; it starts at 0 and is incremented before use, so
        /// the first tick lights index 1.
        /// </summary>
        int dotinx;

        public string[] gsXmlShem
        { get { return xmlshem; } }
        public SColorize[] gsColor
        { get { return colorMass; } }
        public Point gsWH
        { get { return new Point(this.Width, this.Height); } }

        public DoubleScin()
        {
            InitializeComponent();
            // A started DispatcherTimer is held by the dispatcher, so this local keeps ticking;
            // the first tick comes a second later on the same thread, by which time dotpth has
            // been assigned at the end of the constructor.
            DispatcherTimer dt = new DispatcherTimer();
            dt.Interval = TimeSpan.FromMilliseconds(1000d);
            dt.Tick += new EventHandler(MechanicsOnArrow);
            dt.Start();
            Loaded += (s, e) => dt.Start(); Unloaded += (s, e) => dt.Stop();
            // Circle of diameter 212 centred at (104, 104) in fonimg's own coordinates;
            // TranslateImageFon later replaces it.
            EllipseGeometry eg = new EllipseGeometry(new Rect(-2, -2, 212, 212));
            fonimg.Clip = eg;
            // Must be built before the restore loop, because SelectiveColor reads
            // colorMass[i].gsName to save.
            colorMass = new SColorize[] { new SColorize(0, "Корпус", 2),
                                          new SColorize(1, "Циферблат", 2),
                                          new SColorize(2, "Дата", 1),
                                          new SColorize(3, "Индикатор", 2) };
            foreach (var c in colorMass)
            {
                StartPrefferenseXML(c.gsName, c.gsID);
            }
            dotpth = new System.Windows.Shapes.Path[] { d1, d2, d3, d4, d5 };
        }
        /// <summary>
        /// Slot 0 goes to ColoredCnvScin, 1 to ColoredCifScin, 2 to ColoredArrScin and 3 to
        /// ColoredDotScin; any other index colours nothing and then throws at colorMass[i].
        /// </summary>
        public void SelectiveColor(int i, Color clr) // Выбор элемента для окраски
        {
            if (i == 0) ColoredCnvScin(clr);
            else if (i == 1) ColoredCifScin(clr);
            else if (i == 2) ColoredArrScin(clr);
            else if (i == 3) ColoredDotScin(clr);
            // Saving here means that both a user choice and a startup restore persist the colour
            // under the slot's name; exceptions from loading or saving the file reach the caller.
            ColorXmlSave(colorMass[i].gsName, clr);
        }
        public void ColoredCnvScin(Color clr) // Окраска корпуса (Редактируемый)
        {
            // From the centre out to 0.4 of the radius the fill stays light grey, then it blends
            // to the chosen colour at the edge; one brush object is shared by all four shapes, so
            // they always change together.
            Color colb = Color.FromRgb(180, 180, 180);
            var grcolstop = new GradientStopCollection();
            grcolstop.Add(new GradientStop(colb, 0.4));
            grcolstop.Add(new GradientStop(clr, 1));
            var clrgrad = new RadialGradientBrush();
            clrgrad.GradientStops = grcolstop;            
            rcorp.Fill = lcorp.Fill = dcorp.Fill = vcorp.Fill = clrgrad;
        }
        public void ColoredCifScin(Color clr) // Окраска циференблата (Редактируемый)
        {
            // Grey at the centre blends evenly to the chosen colour at the edge, with no flat grey
            // zone as in ColoredCnvScin.
            Color shem = Color.FromRgb(200, 200, 200);

            var grcolstop = new GradientStopCollection();
            grcolstop.Add(new GradientStop(shem, 0.0));
            grcolstop.Add(new GradientStop(clr, 1.0));
            var clrgrad = new RadialGradientBrush();
            clrgrad.GradientStops = grcolstop;
            cifer.Fill = clrgrad;
        }
        public void ColoredArrScin(Color clr) // Окраска даты (Редактируемый)
        {
            // One solid brush is shared by the year, month and day texts.
            SolidColorBrush b = new SolidColorBrush(clr);
            yeartb.Foreground = monthtb.Foreground = chislotb.Foreground = b;
        }
        public void ColoredDotScin(Color clr) // Окраска индикатора
        {
            // All 42 segment shapes share this brush; lit and dim segments differ only in the
            // opacity that the Little and Grand methods set each tick, so recolouring keeps the
            // digits currently shown.
            SolidColorBrush b = new SolidColorBrush(clr);
            // Цвет сегментов часов
            hcl1.Fill = hcl2.Fill = hcl3.Fill = hll1.Fill = hll2.Fill = hlr1.Fill = hlr2.Fill = b;
            hcg1.Fill = hcg2.Fill = hcg3.Fill = hgl1.Fill = hgl2.Fill = hgr1.Fill = hgr2.Fill = b;
            // Цвет сегментов минут
            mcl1.Fill = mcl2.Fill = mcl3.Fill = mll1.Fill = mll2.Fill = mlr1.Fill = mlr2.Fill = b;
            mcg1.Fill = mcg2.Fill = mcg3.Fill = mgl1.Fill = mgl2.Fill = mgr1.Fill = mgr2.Fill = b;
            // Цвет сегментов секунд
            scl1.Fill = scl2.Fill = scl3.Fill = sll1.Fill = sll2.Fill = slr1.Fill = slr2.Fill = b;
            scg1.Fill = scg2.Fill = scg3.Fill = sgl1.Fill = sgl2.Fill = sgr1.Fill = sgr2.Fill = b;
        }
        void ColorXmlSave(string elementname, Color c) // Сохранение выбранных настроек в XML
        {
            try
            {
                // Creates an empty Scin root only when the file is absent; a failure here is
                // printed, and the File.Exists check below then skips the save.
                if (!File.Exists(pathcolor))
                {
                    var xDok = new XmlDocument();
                    string xmlString = "<?xml version='1.0'?><Scin></Scin>";
                    xDok.LoadXml(xmlString);
                    xDok.Save(pathcolor);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
            var xTndoc = new XmlDocument();
            if (File.Exists(pathcolor))
            {
                xTndoc.Load(pathcolor);
                // If no element has this name, the node is null and RemoveChild throws; the empty
                // catch ignores that, so a first save just appends.
                XmlNode node = xTndoc.SelectSingleNode("Scin/" + elementname);
                try { xTndoc.DocumentElement.RemoveChild(node); } catch { }
                // The new element is always appended last, so the element order in the file
                // follows the latest saves; for example, Color (255, 128, 0) under slot 2 becomes
                // an element named Дата with R="255" G="128" B="0".
                var newel = xTndoc.CreateElement(elementname);
                newel.SetAttribute("R", c.R.ToString());
                newel.SetAttribute("G", c.G.ToString());
                newel.SetAttribute("B", c.B.ToString());
                xTndoc.DocumentElement.AppendChild(newel);
                xTndoc.Save(pathcolor);
            }
        }
        /// <summary>
        /// Any failure is printed and leaves that slot with its current colour: a missing file, a
        /// missing element (a null cast, then HasAttributes throws) or an attribute that is not a
        /// 0–255 number. Errors from the save inside SelectiveColor are caught here too.
        /// </summary>
        void StartPrefferenseXML(string str, int i) // Применение настроек из XML при запуски интерфейса
        {
            try
            {
                var xTndoc = new XmlDocument();
                xTndoc.Load(pathcolor);
                XmlNode node = xTndoc.SelectSingleNode("Scin/" + str);
                XmlElement el = (XmlElement)node;
                // An element with no attributes is skipped without a message.
                if (el.HasAttributes == true)
                {
                    var r = byte.Parse(el.GetAttribute("R"));
                    var g = byte.Parse(el.GetAttribute("G"));
                    var b = byte.Parse(el.GetAttribute("B"));
                    SelectiveColor(i, Color.FromRgb(r, g, b));
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
        }
        /// <summary>
        /// Only the file is deleted; the brushes already applied stay until the control is created
        /// again, and new instances then keep their initial colours.
        /// </summary>
        public void ResetColor() // Сброс настроек цветности по умолчанию   
        {
            if (File.Exists(pathcolor))
                File.Delete(pathcolor);
        }
        public void ScaleScin(double a)
        {
            // Scales the canvas uniformly about its top-left corner, the default render transform
            // origin.
            scinCnv.RenderTransform = new ScaleTransform(a, a);
        }
        public void Opaq(double opq) // Ползунок изменения прозрачности интерфейса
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
            fonimg.RenderTransform = new TranslateTransform(transX, transY);
           
            // The clip lies in fonimg's own coordinates, which the translation also moves, so
            // subtracting the offset keeps the circle fixed on screen: transX 10 puts the clip's
            // left edge at 20 locally and 30 on screen. The circle here is 350 wide, not the 212
            // set in the constructor.
            EllipseGeometry eg = new EllipseGeometry(new Rect ( -transX+30, -transY+30, 350, 350));
            fonimg.Clip=eg;
        }
        public void ScaleImageFon(double scl)
        {
            // Both top-left coordinates are scl × 800 − 800 and the side is scl × 800, so scl 1
            // gives (0, 0, 800, 800) and scl 0.5 gives (-400, -400, 400, 400).
            fonImg.Rect = new Rect(-(800 - scl * 800), -(800 - scl * 800), scl * 800, scl * 800);
        }
        public void FonImageScin(string url)
        {
            // A URL of four characters or fewer clears the image without trying to load; if
            // building the Uri or the bitmap throws, for example on a relative path, the image is
            // cleared as well.
            if (url.Length > 4)
            {
                try
                {                    
                    var uri = new Uri(url);
                    BitmapImage bmp = new BitmapImage(uri);
                    fonImg.ImageSource = bmp;
                }
                catch
                {
                    fonImg.ImageSource = null;
                }
            }
            else
            {
                fonImg.ImageSource = null;
            }
        }
        public void ClearImg(int oneOrThree)
        {
            // Only the value 1 clears the image; any other value does nothing.
            if (oneOrThree == 1)
            {
                fonImg.ImageSource = null;
            }
        }

        private void MechanicsOnArrow(object sender, EventArgs e) // Время и механика стрелок
        {
            dateTm = DateTime.Now;
            // The day is padded to two digits, so day 5 gives "05".
            monthtb.Text = montharr[dateTm.Month - 1];
            chislotb.Text = (dateTm.Day < 10) ? "0" + dateTm.Day : dateTm.Day.ToString();
            yeartb.Text = dateTm.Year.ToString();
            // Increment first, then wrap: dotinx goes 1, 2, 3, 4, and then 5 resets it to 0, so
            // each of the five dots is red for one tick in every five. All dots are first reset to
            // white at 0.2 opacity so that only one stands out.
            dotinx++;
            if (dotinx < 5)
            {
                foreach (var c in dotpth) { c.Fill = Brushes.White; c.Opacity = 0.2; }
                dotpth[dotinx].Opacity = 0.8;
                dotpth[dotinx].Fill = Brushes.Red;
            }
            else
            {
                dotinx = 0;
                foreach (var c in dotpth) { c.Fill = Brushes.White; c.Opacity = 0.2; }
                dotpth[dotinx].Opacity = 0.8;
                dotpth[dotinx].Fill = Brushes.Red;
            }
            // Each call fully redraws its own two digits on separate shapes, so the three calls do
            // not depend on one another's order.
            SplitSec(dateTm.Second);
            SplitMin(dateTm.Minute);
            SplitHor(dateTm.Hour);
        }

        void SplitSec(int i)
        {
            // For example, 47 gives grand 4 and little 7; for the non-negative values DateTime
            // supplies, Math.Abs changes nothing.
            int little = i % 10;
            int grand = Math.Abs(i / 10);
            LittleSec(little); GrandSec(grand);
        }
        void LittleSec(int little)
        {
            // All seven shapes are dimmed to 0.2 before the digit's shapes are lit at 1, so the
            // previous digit never lingers; 1 lights only slr1 and slr2, 8 lights all seven, and a
            // value outside 0–9 leaves every shape dim.
            scl1.Opacity = scl2.Opacity = scl3.Opacity = sll1.Opacity = sll2.Opacity = slr1.Opacity = slr2.Opacity = 0.2;
            if (little == 0) scl1.Opacity = scl3.Opacity = sll1.Opacity = sll2.Opacity = slr1.Opacity = slr2.Opacity = 1;
            if (little == 1) slr1.Opacity = slr2.Opacity = 1;
            if (little == 2) scl1.Opacity = scl2.Opacity = scl3.Opacity = sll1.Opacity = slr2.Opacity = 1;
            if (little == 3) scl1.Opacity = scl2.Opacity = scl3.Opacity = slr1.Opacity = slr2.Opacity = 1;
            if (little == 4) scl2.Opacity = sll2.Opacity = slr1.Opacity = slr2.Opacity = 1;
            if (little == 5) scl1.Opacity = scl2.Opacity = scl3.Opacity = sll2.Opacity = slr1.Opacity = 1;
            if (little == 6) scl1.Opacity = scl2.Opacity = scl3.Opacity = sll1.Opacity = sll2.Opacity = slr1.Opacity = 1;
            if (little == 7) scl1.Opacity = slr1.Opacity = slr2.Opacity = 1;
            if (little == 8) scl1.Opacity = scl2.Opacity = scl3.Opacity = sll1.Opacity = sll2.Opacity = slr1.Opacity = slr2.Opacity = 1;
            if (little == 9) scl1.Opacity = scl2.Opacity = scl3.Opacity = sll2.Opacity = slr1.Opacity = slr2.Opacity = 1;
        }
        void GrandSec(int grand)
        {
            // Same digit patterns as LittleSec, applied to the tens shapes.
            scg1.Opacity = scg2.Opacity = scg3.Opacity = sgl1.Opacity = sgl2.Opacity = sgr1.Opacity = sgr2.Opacity = 0.2;
            if (grand == 0) scg1.Opacity = scg3.Opacity = sgl1.Opacity = sgl2.Opacity = sgr1.Opacity = sgr2.Opacity = 1;
            if (grand == 1) sgr1.Opacity = sgr2.Opacity = 1;
            if (grand == 2) scg1.Opacity = scg2.Opacity = scg3.Opacity = sgl1.Opacity = sgr2.Opacity = 1;
            if (grand == 3) scg1.Opacity = scg2.Opacity = scg3.Opacity = sgr1.Opacity = sgr2.Opacity = 1;
            if (grand == 4) scg2.Opacity = sgl2.Opacity = sgr1.Opacity = sgr2.Opacity = 1;
            if (grand == 5) scg1.Opacity = scg2.Opacity = scg3.Opacity = sgl2.Opacity = sgr1.Opacity = 1;
            if (grand == 6) scg1.Opacity = scg2.Opacity = scg3.Opacity = sgl1.Opacity = sgl2.Opacity = sgr1.Opacity = 1;
            if (grand == 7) scg1.Opacity = sgr1.Opacity = sgr2.Opacity = 1;
            if (grand == 8) scg1.Opacity = scg2.Opacity = scg3.Opacity = sgl1.Opacity = sgl2.Opacity = sgr1.Opacity = sgr2.Opacity = 1;
            if (grand == 9) scg1.Opacity = scg2.Opacity = scg3.Opacity = sgl2.Opacity = sgr1.Opacity = sgr2.Opacity = 1;
        }
        void SplitMin(int i)
        {
            // Minutes also run 0–59, so the split matches SplitSec.
            int little = i % 10;
            int grand = Math.Abs(i / 10);
            LittleMin(little); GrandMin(grand);
        }
        void LittleMin(int little)
        {
            // Same patterns as LittleSec, applied to the minute units shapes.
            mcl1.Opacity = mcl2.Opacity = mcl3.Opacity = mll1.Opacity = mll2.Opacity = mlr1.Opacity = mlr2.Opacity = 0.2;
            if (little == 0) mcl1.Opacity = mcl3.Opacity = mll1.Opacity = mll2.Opacity = mlr1.Opacity = mlr2.Opacity = 1;
            if (little == 1) mlr1.Opacity = mlr2.Opacity = 1;
            if (little == 2) mcl1.Opacity = mcl2.Opacity = mcl3.Opacity = mll1.Opacity = mlr2.Opacity = 1;
            if (little == 3) mcl1.Opacity = mcl2.Opacity = mcl3.Opacity = mlr1.Opacity = mlr2.Opacity = 1;
            if (little == 4) mcl2.Opacity = mll2.Opacity = mlr1.Opacity = mlr2.Opacity = 1;
            if (little == 5) mcl1.Opacity = mcl2.Opacity = mcl3.Opacity = mll2.Opacity = mlr1.Opacity = 1;
            if (little == 6) mcl1.Opacity = mcl2.Opacity = mcl3.Opacity = mll1.Opacity = mll2.Opacity = mlr1.Opacity = 1;
            if (little == 7) mcl1.Opacity = mlr1.Opacity = mlr2.Opacity = 1;
            if (little == 8) mcl1.Opacity = mcl2.Opacity = mcl3.Opacity = mll1.Opacity = mll2.Opacity = mlr1.Opacity = mlr2.Opacity = 1;
            if (little == 9) mcl1.Opacity = mcl2.Opacity = mcl3.Opacity = mll2.Opacity = mlr1.Opacity = mlr2.Opacity = 1;
        }
        void GrandMin(int grand)
        {
            mcg1.Opacity = mcg2.Opacity = mcg3.Opacity = mgl1.Opacity = mgl2.Opacity = mgr1.Opacity = mgr2.Opacity = 0.2;
            if (grand == 0) mcg1.Opacity = mcg3.Opacity = mgl1.Opacity = mgl2.Opacity = mgr1.Opacity = mgr2.Opacity = 1;
            if (grand == 1) mgr1.Opacity = mgr2.Opacity = 1;
            if (grand == 2) mcg1.Opacity = mcg2.Opacity = mcg3.Opacity = mgl1.Opacity = mgr2.Opacity = 1;
            if (grand == 3) mcg1.Opacity = mcg2.Opacity = mcg3.Opacity = mgr1.Opacity = mgr2.Opacity = 1;
            if (grand == 4) mcg2.Opacity = mgl2.Opacity = mgr1.Opacity = mgr2.Opacity = 1;
            if (grand == 5) mcg1.Opacity = mcg2.Opacity = mcg3.Opacity = mgl2.Opacity = mgr1.Opacity = 1;
            if (grand == 6) mcg1.Opacity = mcg2.Opacity = mcg3.Opacity = mgl1.Opacity = mgl2.Opacity = mgr1.Opacity = 1;
            if (grand == 7) mcg1.Opacity = mgr1.Opacity = mgr2.Opacity = 1;
            if (grand == 8) mcg1.Opacity = mcg2.Opacity = mcg3.Opacity = mgl1.Opacity = mgl2.Opacity = mgr1.Opacity = mgr2.Opacity = 1;
            if (grand == 9) mcg1.Opacity = mcg2.Opacity = mcg3.Opacity = mgl2.Opacity = mgr1.Opacity = mgr2.Opacity = 1;
        }
        void SplitHor(int i)
        {
            // Hours run 0–23, so grand is 0, 1 or 2; for example, 21 gives grand 2 and little 1.
            int little = i % 10;
            int grand = Math.Abs(i / 10);
            LittleHor(little); GrandHor(grand);
        }
        void LittleHor(int little)
        {
            hcl1.Opacity = hcl2.Opacity = hcl3.Opacity = hll1.Opacity = hll2.Opacity = hlr1.Opacity = hlr2.Opacity = 0.2;
            if (little == 0) hcl1.Opacity = hcl3.Opacity = hll1.Opacity = hll2.Opacity = hlr1.Opacity = hlr2.Opacity = 1;
            if (little == 1) hlr1.Opacity = hlr2.Opacity = 1;
            if (little == 2) hcl1.Opacity = hcl2.Opacity = hcl3.Opacity = hll1.Opacity = hlr2.Opacity = 1;
            if (little == 3) hcl1.Opacity = hcl2.Opacity = hcl3.Opacity = hlr1.Opacity = hlr2.Opacity = 1;
            if (little == 4) hcl2.Opacity = hll2.Opacity = hlr1.Opacity = hlr2.Opacity = 1;
            if (little == 5) hcl1.Opacity = hcl2.Opacity = hcl3.Opacity = hll2.Opacity = hlr1.Opacity = 1;
            if (little == 6) hcl1.Opacity = hcl2.Opacity = hcl3.Opacity = hll1.Opacity = hll2.Opacity = hlr1.Opacity = 1;
            if (little == 7) hcl1.Opacity = hlr1.Opacity = hlr2.Opacity = 1;
            if (little == 8) hcl1.Opacity = hcl2.Opacity = hcl3.Opacity = hll1.Opacity = hll2.Opacity = hlr1.Opacity = hlr2.Opacity = 1;
            if (little == 9) hcl1.Opacity = hcl2.Opacity = hcl3.Opacity = hll2.Opacity = hlr1.Opacity = hlr2.Opacity = 1;
        }
        void GrandHor(int grand)
        {
            // Only tens digits 0–2 have patterns, which covers every hour DateTime gives; any
            // other value leaves all seven shapes dim.
            hcg1.Opacity = hcg2.Opacity = hcg3.Opacity = hgl1.Opacity = hgl2.Opacity = hgr1.Opacity = hgr2.Opacity = 0.2;
            if (grand == 0) hcg1.Opacity = hcg3.Opacity = hgl1.Opacity = hgl2.Opacity = hgr1.Opacity = hgr2.Opacity = 1;
            if (grand == 1) hgr1.Opacity = hgr2.Opacity = 1;
            if (grand == 2) hcg1.Opacity = hcg2.Opacity = hcg3.Opacity = hgl1.Opacity = hgr2.Opacity = 1;
        }
        public int gsPos
        { get { return countScin; } }
        public int gsMenuPos
        { get { return menuPos; } }
    }
}
