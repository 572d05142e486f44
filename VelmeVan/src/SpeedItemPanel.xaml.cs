/*
 * Builds a transparent panel 100 units wide that shows the given name, repeats it as its tooltip,
 * and thickens its border while hovered.
 */
using System.Windows;
using System.Windows.Controls;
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
            this.Background = Brushes.Transparent;
            this.Width = 100.0;
            this.myName.Text = nm;
            this.ToolTip = this.myName.Text;
            this.txtbrd.MouseEnter += (a, b) => this.txtbrd.BorderThickness = new Thickness(1.2);
            this.txtbrd.MouseLeave += (a, b) => this.txtbrd.BorderThickness = new Thickness(0.5);
        }

        /// <summary>
        /// Reads and writes the displayed text directly; setting it leaves the tooltip at the
        /// constructor's value.
        /// </summary>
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
