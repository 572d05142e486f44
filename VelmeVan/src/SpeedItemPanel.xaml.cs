using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace VelmeVan
{
    /// <summary>
    /// Логика взаимодействия для SpeedItemPanel.xaml
    /// </summary>
    public partial class SpeedItemPanel : UserControl
    {
        public SpeedItemPanel(string nm)
        {
            this.InitializeComponent();
            this.Background = (Brush)Brushes.Transparent;
            this.Width = 100.0;
            this.myName.Text = nm;
            this.ToolTip = (object)this.myName.Text;
            this.txtbrd.MouseEnter += (MouseEventHandler)((a, b) => this.txtbrd.BorderThickness = new Thickness(1.2));
            this.txtbrd.MouseLeave += (MouseEventHandler)((a, b) => this.txtbrd.BorderThickness = new Thickness(0.5));
        }

        public string gsName
        {
            get
            {
                return this.myName.Text;
            }
            set
            {
                this.myName.Text = value;
            }
        }

    }
}
