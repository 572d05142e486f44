/*
 * Lets the user pick a count from 3 to 10 by dragging a rotating cursor, then passes that count to
 * listeners. Pressing the cursor starts a drag. Each mouse move of more than three pixels to the
 * right turns the cursor by 45 degrees, recomputes the count and repaints a red shape pattern for
 * it. Releasing the mouse or leaving the window ends the drag. Pressing the new-menu element
 * raises an event with the current count and closes the window.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace VelmeVan{
    /// <summary>
    /// Логика взаимодействия для SpeedPrefWnd.xaml
    /// </summary>
    public partial class SpeedPrefWnd : Window{

        /// <summary>
        /// isCur is true only while a drag that began on the cursor is in progress. angle is the
        /// cursor rotation in degrees, always a multiple of 45 below 360, and numb is the count
        /// derived from it.
        /// </summary>
        bool isCur;
        int angle, numb;
        /// <summary>
        /// Position of the last accepted step. It only moves when a step is taken, so motion to the
        /// left never changes it.
        /// </summary>
        Point oldpt;
        public SpeedPrefWnd(){
            numb = 3;
            oldpt = new Point();
            InitializeComponent();
            this.ellement.ToolTip = "Потянув за зелёный ползунок вправо,\nустановите  количество элементов (3-10).\nПо окончании, нажмите на центр элемента\nнастройки меню.";
            // Matches the starting numb of 3 and the zero angle, so the pattern agrees with the
            // unrotated cursor.
            this.InitNumberItem(3);
            this.newBt.MouseLeftButtonDown += new MouseButtonEventHandler(OnNewMenu);

            this.cursor.MouseEnter += (e,i) => { cursor.Fill = Brushes.Goldenrod; };
            this.cursor.MouseLeave += (e, i) => { cursor.Fill = Brushes.Green; };
            this.cursor.MouseDown += (snd, e) => { isCur = true; oldpt = e.GetPosition(this); };
            this.cursor.MouseUp += (e, i) => { isCur = false; };
            // Ending the drag on a window-level release or leave stops it from staying active when
            // the button is let go away from the cursor.
            this.MouseUp += (e, i) => { isCur = false; };
            this.MouseLeave += (e, i) => { isCur = false; };
            this.MouseMove += new MouseEventHandler(OnMoveCur);
        }
        private void OnMoveCur(Object snd, MouseEventArgs e){
            if (isCur){
                Point p = e.GetPosition(this);
                // Only rightward motion of more than three pixels since the last step counts.
                // Leftward motion is ignored, and the pointer must pass the old point again before
                // another step.
                if ((p.X - oldpt.X) > 3){
                    oldpt = p;
                    angle += 45;
                    // Wraps the rotation so the count cycles: after 315 degrees (count 10), the
                    // next step gives 0 degrees and count 3.
                    if(angle == 360) angle = 0;
                    RotateTransform rt = new RotateTransform();
                    rt.Angle = angle;
                    rt.CenterX = 4.5;
                    rt.CenterY = 47;
                    cursor.RenderTransform = rt;
                    // Example: an angle of 90 gives 90 / 45 + 3 = 5.
                    numb = (angle / 45) + 3;
                    this.InitNumberItem(numb);
                }
            }
        }
        private void InitNumberItem(int cnt){
            SolidColorBrush wb = new SolidColorBrush(Colors.White);
            SolidColorBrush rd = new SolidColorBrush(Colors.Red);
            // Every shape is reset to white first, so only the shapes named in the matching case
            // end up red. A count outside 3 to 10 leaves them all white.
            rc.Fill = rc2.Fill = lc.Fill = lc2.Fill = ur.Fill = cr.Fill = dr.Fill = wb;
            rcl.Fill = rcl2.Fill = lcl.Fill = lcl2.Fill = url.Fill = crl.Fill = drl.Fill = wb;
            switch (cnt){
                case 3:
                    rcl.Fill = rcl2.Fill = lcl.Fill = lcl2.Fill = url.Fill = drl.Fill = rd;
                    rc.Fill = rc2.Fill = ur.Fill = cr.Fill = dr.Fill = rd;
                    break;
                case 4 :
                    rcl.Fill = rcl2.Fill = lcl.Fill = lcl2.Fill = url.Fill = drl.Fill = rd;
                    rc.Fill = lc.Fill = rc2.Fill = cr.Fill = rd;
                    break;
                case 5 :
                    rcl.Fill = rcl2.Fill = lcl.Fill = lcl2.Fill = url.Fill = drl.Fill = rd;
                    rc2.Fill = lc.Fill = ur.Fill = cr.Fill = dr.Fill = rd;
                    break;
                case 6 :
                    rcl.Fill = rcl2.Fill = lcl.Fill = lcl2.Fill = url.Fill = drl.Fill = rd;
                    lc.Fill = rc2.Fill = lc2.Fill = ur.Fill = cr.Fill = dr.Fill = rd;
                    break;
                case 7:
                    rcl.Fill = rcl2.Fill = lcl.Fill = lcl2.Fill = url.Fill = drl.Fill = rd;
                    rc.Fill = rc2.Fill = ur.Fill = rd;
                    break;
                case 8:
                    rcl.Fill = rcl2.Fill = lcl.Fill = lcl2.Fill = url.Fill = drl.Fill = rd;
                    rc.Fill = rc2.Fill = lc.Fill = lc2.Fill = ur.Fill = cr.Fill = dr.Fill = rd;
                    break;
                case 9:
                    rcl.Fill = rcl2.Fill = lcl.Fill = lcl2.Fill = url.Fill = drl.Fill = rd;
                    rc.Fill = rc2.Fill = lc.Fill = ur.Fill = cr.Fill = dr.Fill = rd;
                    break;
                case 10 :
                    rc.Fill = rc2.Fill = lc.Fill = lc2.Fill = ur.Fill = dr.Fill = rd;
                    rcl.Fill = rcl2.Fill = rd;
                    break;
            }
        }
        private void OnNewMenu(Object snd, EventArgs e){
            // Subscribers receive the count before the window closes.
            this.LoadReset(numb);
            this.Close();
        }
        public event EventHandler<ResetEventArg> resetevent;
        private void OnReset(ResetEventArg e){
            // The event is raised only when at least one handler is attached. With none, the count
            // is dropped.
            if (resetevent != null) resetevent(this, e);
        }
        private void LoadReset(int cnt){
            ResetEventArg ev = new ResetEventArg(cnt);
            OnReset(ev);
        }
    }
        /// <summary>
        /// Carries the chosen count, which gsCnt exposes read-only.
        /// </summary>
        public class ResetEventArg : EventArgs{
        private int cnt;
        public int gsCnt { get { return cnt; } }
        public ResetEventArg(int cnt){
            this.cnt = cnt;
        }
    }

}
