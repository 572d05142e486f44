/*
 * Defines a component that can be shown, closed or saved, exposes an index, text, name and image,
 * and raises closeEvent.
 */
using System;

namespace IScin
{
    public interface IAddons
    {
        event EventHandler<CloseEventArgs> closeEvent;

        int gsInx { get; }
        string gsInf { get; }
        string gsName { get; }
        System.Windows.Controls.Image gsImg { get; }

        void ShowMe();
        void CloseMe();
        void CloseAll();
        void SaveTmp();
    }
}
