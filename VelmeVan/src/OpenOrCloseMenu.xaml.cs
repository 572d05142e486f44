/*
 * Backs the markup control; construction only loads its canvas and two paths.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace VelmeVan
{
    public partial class OpenOrCloseMenu : UserControl
    {
        public OpenOrCloseMenu()
        {
            // Named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
