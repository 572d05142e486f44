using System.Windows.Media;
using System.Windows;
using System.Windows.Controls;

namespace IScin
{
    public interface IScin
    {
        /// <summary>
        /// Reset the color of controlls to default.
        /// </summary>
        void ResetColor();
        /// <summary>
        /// Сustomize colors by ID
        /// </summary>
        void SelectiveColor(int i, Color br);
        /// <summary>
        /// Сustomize color AvtosScin
        /// </summary>
        void ColoredArrScin(Color br);
        void ColoredDotScin(Color br);
        void ColoredCifScin(Color br);
        void ColoredCnvScin(Color br);

        /// <summary>
        /// Scale a main window :)
        /// </summary>
        void ScaleScin(double a);
        void ReturnCnv(UserControl cnv);
        void RemovChild(UIElement c);
        void Opaq(double opq);
        void ScaleImageFon(double scl);
        void TranslateImageFon(double transX, double transY);
        void FonImageScin(string url);
        void ClearImg(int oneOrThree);

        int gsPos { get; }
        int gsMenuPos { get; }
        Point gsWH { get; }
        SColorize[] gsColor { get; }
        string[] gsXmlShem { get; }
    }
}
