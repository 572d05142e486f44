/*
 * Declares events that publish glow color, image path, image scale and offsets, strings, flags,
 * sizes and per-ID brushes, plus style and plugin-list settings.
 */
using System;
using System.Collections.Generic;

namespace IScin
{
    /// <summary>
    /// Interface of prefference
    /// </summary>
    public interface IPrefference
    {
        // Global Events
        event EventHandler<GlowColorEventArgs> GlowColorEvent;
        event EventHandler<ImageEventArgs> ImageEvent;
        event EventHandler<TrnslEventArgs> ImgTrnsEvent;
        event EventHandler<ScnEventArgs> ScnEvent;
        event EventHandler<StlEventArgs> StlEvent;
        event EventHandler<ChkEventArgs> CheckEvent;
        event EventHandler<GlowChkEventArgs> GlowCheckEvent;
        event EventHandler<SzEventArgs> SzEvent;
        /// <summary>
        /// OpqEvent shares SzEventArgs with SzEvent, so a handler attached to both can tell them
        /// apart only by which event fired.
        /// </summary>
        event EventHandler<SzEventArgs> OpqEvent;
        event EventHandler<ColorArgs> ColorEvent;
        
        string gsStyle { get; set; }
        List<int> gsPlgStart { set; }
        List<IAddons> gsPlgStartType { get; set; }
        int gsScinID { set; }
    }
}
