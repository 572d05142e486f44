/*
 * Two WPF windows that fade themselves in. AlarmWnd shows an hour and minute as "HH:MM" with a red
 * glow. MenuWnd fades to 0.9 opacity; when the mouse leaves, it fades out and closes itself. Its
 * text border thickens while hovered.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using System.Windows.Media;
using System.Windows.Input;
using System.Windows.Threading;

using Menu;
using InitStruct;
using IScin;

namespace VelmeVan
{
    public partial class AlarmWnd : Window
    {
        public AlarmWnd(string hor, string min)
        {
            InitializeComponent();
            this.Loaded += OnLoad;
            ShowInTaskbar = false;

            string time = "";
            // Pads each part to two digits. For example, "7" and "5" give "07:05", and an empty
            // part becomes "00".
            if (hor.Length == 0)
                time += "00";
            else if (hor.Length == 1)
                time += "0" + hor;
            else if (hor.Length == 2)
                time += hor;
            time += ":";
            if (min.Length == 0)
                time += "00";
            else if (min.Length == 1)
                time += "0" + min;
            else if (min.Length == 2)
                time += min;
            mestb.Text = time;
        }

        void OnLoad(object snd, EventArgs e)
        {
            DoubleAnimation anim = new DoubleAnimation();
            anim.Duration = TimeSpan.FromMilliseconds(1000);
            anim.From = 0;
            anim.To = 1;
            // Caps the fade at 25 frames per second rather than the default rate.
            Timeline.SetDesiredFrameRate(anim, 25);
            BeginAnimation(OpacityProperty, anim);

            DropShadowEffect effect = new DropShadowEffect();
            effect.Color = Colors.Red;
            // A depth of zero centres the shadow under the window, so it shows as an even red glow
            // on every edge.
            effect.ShadowDepth = 0;
            effect.BlurRadius = 10;
            this.Effect = effect;
        }
    }

    public partial class MenuWnd : Window
    {
        public MenuWnd()
        {
            InitializeComponent();
            Loaded += delegate(object a, RoutedEventArgs b)
            {
                DoubleAnimation anima = new DoubleAnimation();
                anima.Duration = new Duration(TimeSpan.FromMilliseconds(700));
                anima.From = 0;
                // Stops at 0.9, so the menu stays slightly see-through after fading in.
                anima.To = 0.9;
                Timeline.SetDesiredFrameRate(anima, 25);
                this.BeginAnimation(OpacityProperty, anima);
            };
            MouseLeave += delegate(object a, MouseEventArgs b)
            {
                DoubleAnimation anima = new DoubleAnimation();
                anima.Duration = new Duration(TimeSpan.FromMilliseconds(500));
                // With no From value, the fade-out starts at whatever opacity the window has now,
                // even partway through the fade-in.
                anima.To = 0.1;
                // The window closes only when the fade to 0.1 finishes, not as soon as the mouse
                // leaves.
                anima.Completed += delegate(object i, EventArgs s)
                {
                    Close();
                };
                Timeline.SetDesiredFrameRate(anima, 25);
                this.BeginAnimation(OpacityProperty, anima);
            };

            // FindResource throws if either brush key is not found in the resource lookup chain.
            txtbrd.BorderBrush = (Brush)FindResource("labelBrush");
            txtbrd.Background = (Brush)FindResource("backBrush");
            txtbrd.MouseEnter += delegate(object a, MouseEventArgs b)
            {
                // Hovering raises the border from 0.5 to 1.2, and MouseLeave puts it back.
                txtbrd.BorderThickness = new Thickness(1.2);
            };
            txtbrd.MouseLeave += delegate(object a, MouseEventArgs b)
            {
                txtbrd.BorderThickness = new Thickness(0.5);
            };
        }
    }
}
