/*
 * Acts as one slot of the menu. A left click starts the program stored in gsPthRun. A right click
 * clears the slot and opens a file dialog for an .exe; the file's first large icon is saved as a
 * bitmap under local application data and shown as the slot's image.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Microsoft.Win32;

namespace VelmeVan
{
    /// <summary>
    /// Логика взаимодействия для SpeedMenuItem.xaml
    /// </summary>
    public partial class SpeedMenuItem : UserControl //Создание элемента избранного меню
    {
        private BitmapImage bmp;
        private String runStr;

        private OpenFileDialog FD;
        private IconGet ig;

        private double st = 97;
        private double fn = 107;

        public SpeedMenuItem()
        {
            InitializeComponent();
            momIm.RenderTransform = new TranslateTransform(15, 15);          
            this.MouseRightButtonDown += OnMouseRDown;
            this.MouseLeftButtonDown += OnMouseLDown;
        }

        /// <summary>
        /// A cancelled dialog returns before anything changes. Colons and backslashes become
        /// underscores so the full path makes one flat cache file name, e.g. C:\Tools\a.exe becomes
        /// C__Tools_a.exe.
        /// </summary>
        public void MenuItemCreator()
        {
            FD = new OpenFileDialog();
            FD.Multiselect = false;
            FD.Filter = "exe files (*.exe)|*.exe";
            if (FD.ShowDialog() != true) { return; }
            ig = new IconGet();
            String filename = FD.FileName.Replace(':', '_').Replace('\\', '_');
            this.gsImgUri = IconToBmp(ig.LoadFileToList(FD.FileName), filename);
            this.gsPthRun = FD.FileName;
        }

        /// <summary>
        /// Keeps only the first icon and disposes all of them. It writes the bitmap only when no
        /// file of that name is in the directory yet, otherwise the existing file is reused. Any
        /// failure, such as no icons or a missing directory, returns null.
        /// </summary>
        private BitmapImage IconToBmp(System.Drawing.Icon[] IconsList, String icnName) //конвертирование иконки
        {
            try
            {
                string actaulPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                string path = actaulPath + "/ZenveDex/Menu";
                DirectoryInfo di = new DirectoryInfo(path + "\\");
                System.Drawing.Bitmap fImg = IconsList[0].ToBitmap();
                foreach (System.Drawing.Icon icn in IconsList) { if (icn != null) { icn.Dispose(); } }
                FileInfo[] fi2 = di.GetFiles();
                bool fileIs = false;
                foreach (FileInfo fil in fi2)
                {
                    if (fil.Name == icnName)
                    {
                        fileIs = true;
                    }
                }
                if (fileIs == false)
                {
                    fImg.Save(path + "\\" + icnName);
                    fileIs = false;
                }
                fImg.Dispose();
                Uri uri = new Uri(path + "\\" + icnName);
                BitmapImage bitmap = new BitmapImage(uri);
                return bitmap;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Clearing happens before the dialog, so cancelling it leaves the slot empty.
        /// </summary>
        private void OnMouseRDown(object sender, EventArgs e) //Перезапись данных
        {
            gsImgUri = null;
            gsPthRun = null;
            MenuItemCreator();
        }

        /// <summary>
        /// With no program path set, Start throws and the message is written to the console;
        /// Dispose releases only the Process object, not the started program.
        /// </summary>
        private void OnMouseLDown(object sender, EventArgs e) //Запуск
        {
            try
            {                
                Process p = new Process();
                p.StartInfo.FileName = runStr;
                p.EnableRaisingEvents = true;
                p.Start();
                p.Dispose();
            }
            catch(Exception ex)
            {
                Console.WriteLine("SpeedIFMenu: " + ex.Message);
            }
        }

        /// <summary>
        /// Setting this also pushes the bitmap to the img element, so null clears the shown image.
        /// </summary>
        public BitmapImage gsImgUri
        {
            get{ return bmp; } 
            set
            { 
                bmp = value; 
                img.ImageSource = bmp;
            }
        }

        public string gsPthRun
        {
            get { return runStr; }
            set { runStr = value; }
        }
    }
}
