/*
 * Builds a circular menu of SpeedMenuItem controls on a 200×200 canvas and animates it open and
 * closed. A Primeniti overload creates the canvas and items. DrawLns places each item on a circle
 * and records its offset in coordList at the same index the item gets in spdMenuList. OpenMenu and
 * CloseMenu rely on that pairing to slide each item between (82, 82) and its point while fading
 * it. The lists are static and reset by the constructor, so all instances share them. ReturnMenu
 * saves the items that have a program path as an XML file.
 */
using System;
using System.Collections.Generic;
using System.Security;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Xml;

namespace VelmeVan
{
    /// <summary>
    /// Логика взаимодействия для SpeedMenuCreator.xaml
    /// </summary>
    public partial class SpeedMenuCreator : Window
    {            
        private Canvas cnv;
        private SpeedMenuItem smi;
        private double rad=75; //Радиус от центра окружности появления элементов
        private double centermov=68;//смещение координат отрисовки от главного элемента
        /// <summary>
        /// Set by DekartDrw or the list overload of Primeniti; FDekartDrw reuses it so a redraw
        /// keeps the same spacing.
        /// </summary>
        private double angl; //угол между элементами
        private int menuICnt; //количество элементов избранного меню
        public List<SpeedMenuItem> gsSpdMnu
        {
            get { return spdMenuList; }
        }
        /// <summary>
        /// Gets one point per DrawLns call, in drawing order, and is cleared before a redraw so its
        /// indices keep matching the item lists.
        /// </summary>
        private static List<Point> coordList=new List<Point>();
        private static List<SpeedMenuItem> spdMenuList=new List<SpeedMenuItem>();
        /// <summary>
        /// DrawLns assigns spdMenuList to this field, so after the first draw both names refer to
        /// the same list object.
        /// </summary>
        private static List<SpeedMenuItem> fspdMenuList=new List<SpeedMenuItem>();
        private static List<string> pathStr=new List<string>();

        /// <summary>
        /// Создает пустой объект избранного
        /// </summary>
        /// <param name="cnt">количество элементов</param>
        public SpeedMenuCreator(int cnt)
        {
            // Replacing the static lists drops the items of any menu built before, even one built
            // by another instance.
            coordList=new List<Point>();
            spdMenuList=new List<SpeedMenuItem>();
            fspdMenuList=new List<SpeedMenuItem>();
            pathStr=new List<string>();
            menuICnt = cnt;
        }

        /// <summary>
        /// Redraws the existing items starting at 45 degrees on radius 100; any exception, such as
        /// cnv not yet created by Primeniti, is swallowed.
        /// </summary>
        private void OnChangeRotate(Object sender, EventArgs e)//Скрол-Вращение по разным элементам
        {
            try{FDekartDrw(45, 100);}
            catch { }
        }

        private void OnChangeScale(Object sender, EventArgs e)
        {
            try{FDekartDrw(50, 50);}
            catch{}
        }

        /// <summary>
        /// Creates i hidden, empty items spaced evenly at the field radius rad; for example, i = 4
        /// gives angl = 90 and items at 0, 90, 180 and 270 degrees.
        /// </summary>
        private void DekartDrw(int i,double startAngl,double r)//Отрисовка по декартовым координатам
        {              
            angl = 360.0 / i;
            for (int j=0;j<i;j++)
            { 
                smi = new SpeedMenuItem();
                DrawLns(startAngl,rad,smi);
                spdMenuList.Add(smi);startAngl += angl;
                smi.Visibility = Visibility.Hidden;
            }           
        }

        /// <summary>
        /// The window gets a fresh name scope on each call so "ATT" can be registered again without
        /// a duplicate-name error. Replacing RenderTransform drops the MatrixTransform set by
        /// DrawLns, so the item's position then comes only from this translation. Both animations
        /// follow the same one-segment path for 0.4 s at 25 frames per second, one driving X and
        /// one driving Y.
        /// </summary>
        private void AnimationMenu(UserControl uc, double startX, double startY, double finX, double finY)//Анимация для отрисованных элементов
        {
            NameScope.SetNameScope(this, new NameScope());
            TranslateTransform att= new TranslateTransform();
            RegisterName("ATT", att);
            uc.RenderTransform = att;
            PathFigure pf = new PathFigure();
            pf.StartPoint = new Point(startX,startY);
            LineSegment ls = new LineSegment();
            ls.Point = new Point(finX,finY);
            PathSegmentCollection psc = new PathSegmentCollection();
            psc.Add(ls);
            pf.Segments = psc;
            PathFigureCollection pfc = new PathFigureCollection();
            pfc.Add(pf);
            PathGeometry pg = new PathGeometry();
            pg.Figures = pfc;
            DoubleAnimationUsingPath dbp1 = new DoubleAnimationUsingPath();
            dbp1.PathGeometry = pg;
            dbp1.Duration = TimeSpan.FromSeconds(0.4);
            dbp1.Source = PathAnimationSource.X;
            Storyboard.SetTargetName(dbp1, "ATT");
            Storyboard.SetTargetProperty(dbp1, new PropertyPath(TranslateTransform.XProperty));
            DoubleAnimationUsingPath dbp2 = new DoubleAnimationUsingPath();
            dbp2.PathGeometry = pg;
            dbp2.Duration = TimeSpan.FromSeconds(0.4);
            dbp2.Source = PathAnimationSource.Y;
            Storyboard.SetTargetName(dbp2, "ATT");
            Storyboard.SetTargetProperty(dbp2, new PropertyPath(TranslateTransform.YProperty));               
            Storyboard storyboard1a = new Storyboard();
            storyboard1a.Children.Add(dbp1);
            storyboard1a.Children.Add(dbp2);
            Timeline.SetDesiredFrameRate(storyboard1a, 25);
            storyboard1a.Begin(this);               
        }

        /// <summary>
        /// Items must already be drawn, since coordList[i] is read for each item; (82, 82) is the
        /// circle centre 150 minus centermov 68, so every item starts at the middle.
        /// </summary>
        public void OpenMenu() //открытие
        {
            for (int i = 0; i < spdMenuList.Count; i++)
            {
                spdMenuList[i].Visibility = Visibility.Visible;
                AnimationMenu(spdMenuList[i], 82, 82, coordList[i].X, coordList[i].Y);
            }
            // Fades each item in over the same 0.4 s as its slide.
            for (int i = 0; i < spdMenuList.Count; i++)
            { 
                DoubleAnimation myOpacityAnimation = new DoubleAnimation();
                myOpacityAnimation.Duration = new Duration(TimeSpan.FromSeconds(0.4));
                myOpacityAnimation.To = 1;
                spdMenuList[i].BeginAnimation(Canvas.OpacityProperty, myOpacityAnimation);         
            }
        }

        /// <summary>
        /// Runs the opening path in reverse with a quicker 0.2 s fade; items keep
        /// Visibility.Visible and are left at opacity 0.
        /// </summary>
        public void CloseMenu() //закрытие
        {
            for (int i = 0; i < spdMenuList.Count; i++)
            {
                AnimationMenu(spdMenuList[i], coordList[i].X, coordList[i].Y, 82, 82);
            }
            for (int i = 0; i < spdMenuList.Count; i++)
            {
                DoubleAnimation myOpacityAnimation = new DoubleAnimation();
                myOpacityAnimation.Duration = new Duration(TimeSpan.FromSeconds(0.2));
                myOpacityAnimation.To = 0;
                spdMenuList[i].BeginAnimation(Canvas.OpacityProperty, myOpacityAnimation);
            }
        }

        private void FDekartDrw(double startAngl,double r) //функция при скроле
        {            
            // Clearing both the canvas and coordList before redrawing stops DrawLns from adding
            // duplicate children and misaligned points.
            cnv.Children.Clear();
            coordList.Clear();
            foreach(SpeedMenuItem smi1 in fspdMenuList)
            {
                DrawLns(startAngl,r,smi1);                
                startAngl += angl;
            }            
        }

        /// <summary>
        /// The local rad holds the angle in radians and hides the field of the same name. Example:
        /// angle 90 and r 75 give x = 150, y = 225, so the stored offset is (82, 157); angle 0
        /// gives (157, 82).
        /// </summary>
        private void DrawLns(double angl,double r, SpeedMenuItem spm) //вычисления формул
        {
            double x, y;
            Point pnt=new Point();
            double rad = Math.PI * angl / 180;
            x = (Math.Cos(rad) * r)+150;
            y = (Math.Sin(rad) * r)+150;
            pnt.X = x-centermov; pnt.Y = y-centermov;
            coordList.Add(pnt);
            Matrix m = new Matrix(1, 0, 0, 1, x - centermov, y - centermov);
            spm.RenderTransform = new MatrixTransform(m);
            cnv.Children.Add(spm);
            // The canvas shift is the same fixed 22, 22 on every call, so repeated calls do not
            // add up.
            Matrix mm = new Matrix(1,0,0,1,22,22);
            cnv.RenderTransform = new MatrixTransform(mm);
            fspdMenuList = spdMenuList;
        }

        /// <summary>
        /// Builds the canvas and menuICnt empty items; it must run before OpenMenu, CloseMenu or a
        /// redraw, which all use cnv or the lists it fills.
        /// </summary>
        public Canvas Primeniti() //отрисовка и применение
        {
            cnv = new Canvas();                       
            cnv.Height = 200;
            cnv.Width = 200; 
            DekartDrw(menuICnt,0,100);
            return cnv;
        }

        /// <summary>
        /// The item count follows runlst, while menuICnt only sets the spacing and defaults to 5
        /// when zero; with menuICnt = 5 the sixth item lands at 360 degrees, on top of the first.
        /// </summary>
        public Canvas Primeniti(List<string> imglst, List<string> runlst)
        {
            cnv = new Canvas();
            cnv.Height = 200;
            cnv.Width = 200;
            if (menuICnt == 0) { menuICnt = 5; }
            angl = 360.0 / menuICnt;
            double startAngl = 0;
            for (int i = 0; i < runlst.Count;i++ )
            {
                try
                {
                    smi = new SpeedMenuItem();
                    smi.gsPthRun = runlst[i];
                    // A bad path, or imglst being shorter than runlst, leaves this item without an
                    // image but still adds it.
                    try
                    {
                        Uri bmpPath = new Uri(imglst[i]);
                        BitmapImage bmp = new BitmapImage(bmpPath);
                        smi.gsImgUri = bmp;
                    }
                    catch
                    {
                    }
                    DrawLns(startAngl, rad, smi);
                    spdMenuList.Add(smi);
                    startAngl += angl;
                    smi.Visibility = Visibility.Hidden;
                }
                catch
                {
                }
            }
            return cnv;
        }

        /// <summary>
        /// Only items with a program path are written; SecurityElement.Escape keeps characters such
        /// as &amp; and &lt; from breaking the markup. LoadXml parses the built text before Save
        /// writes it to folder + ".xml" in the ZenveDex/Menu directory under local application
        /// data.
        /// </summary>
        public void ReturnMenu(string folder) //сохранение изменений меню
        {
            string path = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            path = path + "/ZenveDex/Menu/";
            XmlDocument XmlDoc = new XmlDocument();
            StringBuilder xmlSB = new StringBuilder();
            foreach (SpeedMenuItem smi in spdMenuList)
            {
                if (smi.gsPthRun != null)
                {
                    string xmlTmp = "<Item>" + "<Image>" + SecurityElement.Escape(Convert.ToString(smi.gsImgUri)) + "</Image>" + "<Programm>" + SecurityElement.Escape(smi.gsPthRun) + "</Programm>" + "</Item>";
                    xmlSB.Append(xmlTmp);
                }
            }
            string xmlStr = "<?xml version='1.0'?>" + "<Menu>" + xmlSB.ToString() + "</Menu>";
            XmlDoc.LoadXml(xmlStr);
            XmlDoc.Save(path + folder + ".xml");
        }
    }
}
