/*
 * Shows a dialog window that fades from transparent to opaque over 700 ms once loaded and reports
 * the user's choice to subscribers. OnSaveClick and OnCloseClick pass true and false to LoadClick,
 * which wraps the flag in ClickEventArgs and hands it to OnMyClick to raise OkOrCanselEvent.
 */
using System;
using System.Windows;
using System.Windows.Media.Animation;

namespace VelmeVan
{
    /// <summary>
    /// Логика взаимодействия для DialogWnd.xaml
    /// </summary>
    public partial class DialogWnd : Window
    {
        /// <summary>
        /// Backing delegate for OkOrCanselEvent; the event's add and remove accessors change this
        /// field, and OnMyClick invokes it.
        /// </summary>
        private System.EventHandler<ClickEventArgs> OkOrCanselClick;

        public event EventHandler<ClickEventArgs> OkOrCanselEvent
        {
            add { this.OkOrCanselClick += value; }
            remove { this.OkOrCanselClick -= value; }
        }

        public DialogWnd()
        {
            this.InitializeComponent();
            // FindResource throws if the application resources have no entry under either key.
            this.txtbrd.BorderBrush = (System.Windows.Media.Brush)System.Windows.Application.Current.FindResource("labelBrush");
            this.txtbrd.Background = (System.Windows.Media.Brush)System.Windows.Application.Current.FindResource("backBrush");
            // The border thickens to 1.2 while the pointer is over it and returns to 0.5 when it
            // leaves.
            this.txtbrd.MouseEnter += (a, b) => this.txtbrd.BorderThickness = new Thickness(1.2);
            this.txtbrd.MouseLeave += (a, b) => this.txtbrd.BorderThickness = new Thickness(0.5);
            this.Loaded += (a, b) =>
            {
                DoubleAnimation doubleAnimation = new DoubleAnimation();
                doubleAnimation.Duration = new System.Windows.Duration(System.TimeSpan.FromMilliseconds(700.0));
                doubleAnimation.From = 0.0;
                doubleAnimation.To = 1.0;
                this.BeginAnimation(OpacityProperty, doubleAnimation);
            };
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
            // The handler is read once into a local, so the null check and the call see the same
            // delegate; with no subscribers the choice is dropped.
            EventHandler<ClickEventArgs> okOrCanselClick = this.OkOrCanselClick;
            if (okOrCanselClick == null)
                return;
            okOrCanselClick(this, e);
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
