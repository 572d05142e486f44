using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace VelmeVan
{
    /// <summary>
    /// Логика взаимодействия для DialogWnd.xaml
    /// </summary>
    public partial class DialogWnd : Window
    {
        private System.EventHandler<ClickEventArgs> OkOrCanselClick;

        public event EventHandler<ClickEventArgs> OkOrCanselEvent
        {
            add { this.OkOrCanselClick += value; }
            remove { this.OkOrCanselClick -= value; }
        }

        public DialogWnd()
        {
            this.InitializeComponent();
            this.txtbrd.BorderBrush = (System.Windows.Media.Brush)System.Windows.Application.Current.FindResource((object)"labelBrush");
            this.txtbrd.Background = (System.Windows.Media.Brush)System.Windows.Application.Current.FindResource((object)"backBrush");
            this.txtbrd.MouseEnter += (MouseEventHandler)((a, b) => this.txtbrd.BorderThickness = new Thickness(1.2));
            this.txtbrd.MouseLeave += (MouseEventHandler)((a, b) => this.txtbrd.BorderThickness = new Thickness(0.5));
            this.Loaded += (RoutedEventHandler)((a, b) =>
            {
                DoubleAnimation doubleAnimation = new DoubleAnimation();
                doubleAnimation.Duration = new System.Windows.Duration((TimeSpan)System.TimeSpan.FromMilliseconds(700.0));
                doubleAnimation.From = new double?(0.0);
                doubleAnimation.To = new double?(1.0);
                this.BeginAnimation(OpacityProperty, (AnimationTimeline)doubleAnimation);
            });
        }

        private void OnSaveClick(object snd, EventArgs e)
        {
            this.LoadClick(true);
        }

        private void OnCloseClick(object snd, EventArgs e)
        {
            this.LoadClick(false);
        }

        public void OnMyClick(ClickEventArgs e)
        {
            EventHandler<ClickEventArgs> okOrCanselClick = this.OkOrCanselClick;
            if (okOrCanselClick == null)
                return;
            okOrCanselClick((object)this, e);
        }

        public void LoadClick(bool isYN)
        {
            ClickEventArgs e = new ClickEventArgs(isYN);
            this.OnMyClick(e);
        }
    }

    public class ClickEventArgs : EventArgs
    {
        private bool isOk;

        public bool gsVal
        {
            get
            {
                return this.isOk;
            }
        }

        public ClickEventArgs(bool isYN)
        {
            this.isOk = isYN;
        }
    }
}
