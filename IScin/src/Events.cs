using System;
using System.Windows.Media.Effects;
using System.Windows.Media;

namespace IScin
{
    /// <summary>
    /// If Close is clicked then raises the CloseEventArgs,
    /// which has flag.
    /// </summary>
    public class CloseEventArgs : EventArgs
    {
        private bool isCls;
        public bool gsClose { get { return isCls; } }

        public CloseEventArgs(bool isb) { isCls = isb; } 
    }

    /// <summary>
    /// Holds controll ID, name and brush type.
    /// </summary>
    public class SColorize
    {
        private int ID;
        private string name;
        private int typebr;

        public SColorize(int a, string b, int c)
        {
            ID = a;
            name = b;
            typebr = c;
        }
        public int gsID { get { return ID; } }
        public string gsName { get { return name; } }
        public int gsType { get { return typebr; } }
    }

    public class ColorArgs : EventArgs
    {
        private int i;
        private Brush cl;

        public int gsID { get { return i; } }
        public System.Windows.Media.Brush gsBrush { get { return cl; } }

        public ColorArgs(int ix, Brush c) { i = ix; cl = c; } 
    }

    /// <summary>
    /// If glow color must changed then raises
    /// GlowColorEventArgs which gives a color.
    /// </summary>
    public class GlowColorEventArgs : EventArgs
    {
        private Color cl;
        public Color gsColor { get { return cl; } }

        public GlowColorEventArgs(Color c)
        { cl = c; }
    }

    /// <summary>
    /// Raises the ChkEventArgs, which has topmost and arun flags.
    /// </summary>
    public class ChkEventArgs : EventArgs
    {
        private bool a;
        private bool c;

        public bool gsTopMost { get { return a; } }
        public bool gsArun { get { return c; } }

        public ChkEventArgs(bool topmost, bool arun) { a = topmost; c = arun; }
    }

    /// <summary>
    /// If controll DropDownShadowEffect must changed then raises
    /// GlowChkEventArgs which gives a flag.
    /// </summary>
    public class GlowChkEventArgs : EventArgs
    {
        private bool a;

        public bool gsGlow { get { return a; } }

        public GlowChkEventArgs(bool glow) { a = glow; }
    }

    /// <summary>
    /// If controll  which content string must changed
    /// then raises ScnEventArgs which gives a string.
    /// </summary>
    public class ScnEventArgs : EventArgs
    {
        private string val;

        public string gsVal { get { return val; } set { val = value; } }

        public ScnEventArgs(string vl) { val = vl; }
    }

    /// <summary>
    /// If controll which content string must changed
    /// then raises StlEventArgs which gives a string.
    /// </summary>
    public class StlEventArgs : EventArgs
    {
        private string val;

        public string gsVal { get { return val; } set { val = value; } }

        public StlEventArgs(string vl) { val = vl; }
    }

    /// <summary>
    /// If controll which content string must changed
    /// then raises FontLoadEventArgs which gives a string.
    /// </summary>
    public class FontLoadEventArgs : EventArgs
    {
        private string val;

        public string gsVal { get { return val; } set { val = value; } }

        public FontLoadEventArgs(string vl) { val = vl; }
    }

    /// <summary>
    /// If controll EffectLoadEvent must changed
    /// then raises EffectLoadEventArgs which gives an BitmapEffect.
    /// </summary>
    public class EffectLoadEventArgs : EventArgs
    {
        private BitmapEffect val;

        public BitmapEffect gsVal { get { return val; } set { val = value; } }

        public EffectLoadEventArgs(BitmapEffect vl) { val = vl; }
    }

    /// <summary>
    /// If controll which content string must changed
    /// then raises ImageEventArgs which gives a string.
    /// </summary>
    public class ImageEventArgs : EventArgs
    {
        private string val;

        public string gsVal { get { return val; } set { val = value; } }

        public ImageEventArgs(string vl) { val = vl; }
    }

    public class TrnslEventArgs : EventArgs
    {
        private double valScl;
        private double valX;
        private double valY;

        public double gsValScl { get { return valScl; } set { valScl = value; } }
        public double gsValX { get { return valX; } set { valX = value; } }
        public double gsValY { get { return valY; } set { valY = value; } }
        public TrnslEventArgs(double scl, double x, double y) { valScl = scl; valX = x; valY = y; }
    }
    /// <summary>
    /// Gives scale, X and Y offsets and size.
    /// </summary>
    public class TrnslFEventArgs : EventArgs
    {
        private double valScl;
        private double valX;
        private double valY;
        private double valSz;

        public double gsValSz { get { return valSz; } set { valSz = value; } }

        public double gsValScl { get { return valScl; } set { valScl = value; } }
        public double gsValX { get { return valX; } set { valX = value; } }
        public double gsValY { get { return valY; } set { valY = value; } }

        public TrnslFEventArgs(double scl, double x, double y, double s)
        {
            valScl = scl;
            valX = x;
            valY = y;
            valSz = s;
        }
    }

    /// <summary>
    /// If controll size must changed
    /// then raises SzEventArgs which gives a number.
    /// </summary>
    public class SzEventArgs : EventArgs
    {
        private double val;

        public double gsVal { get { return val; } }

        public SzEventArgs(double vl) { val = vl; }
    }
}
