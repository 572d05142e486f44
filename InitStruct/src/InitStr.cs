/*
 * Holds interface startup settings in a mutable struct whose gs-prefixed properties read and write
 * private fields directly, with no validation or change notification; the InitStruct class has
 * only an empty constructor.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media;
using System.Windows;
using IScin;

namespace InitStruct {
  public class InitStruct {
    public InitStruct() {
    }
  }

  /// <summary>
  /// Being a struct, assignment or passing by value copies every field, but the color array and
  /// skin list are references, so copies still share those collections; a default instance has null
  /// array, list and strings and zero scale.
  /// </summary>
  public struct StartUP {

    private SColorize[] colormass;          // Массив цветов для интерфейса

    /// <summary>
    /// Stores Type objects rather than skin instances.
    /// </summary>
    private List<Type> scinCounList;        // Лист доступных сцинов

    private Point screenPosition;           // Позиция экрана

    private double scaledbl;                // Масштаб

    private double transparentdbl;        // Прозрачность

    private string scinname;                // Имя текущего сцина

    private string imagepath;               // Путь к выбраной картинке

    private string menuname;                // Имя последнего выбраного меню

    private bool isAutoStart;               // Автоматический запуск

    private bool isGlow;                    // Подсветка интерфейса

    private Color glowClr;                  // Цвет подсветки

    private bool isTopMost;                 // Положение экрана "Поверх всех окон"

    private bool isImage;                   // флаг на прорисовку картинки в интерфейсе

    private bool isShut;                    // На выключение

    private Point ptTimeSD;                 // Время на выключение

    /// <summary>
    /// The setter keeps the caller's array reference, so later edits to that array show through
    /// this property.
    /// </summary>
    public SColorize[] gsColorMass { get { return colormass; } set { colormass = value; } }

    public List<Type> gsScinList { get { return scinCounList; } set { scinCounList = value; } }

    public Point gsScreenPosition { get { return screenPosition; } set { screenPosition = value; } }

    /// <summary>
    /// No range check, so zero or negative values pass through unchanged.
    /// </summary>
    public double gsScale { get { return scaledbl; } set { scaledbl = value; } }

    public double gsTransparent { get { return transparentdbl; } set { transparentdbl = value; } }

    public string gsMenuName { get { return menuname; } set { menuname = value; } }

    public string gsScin { get { return scinname; } set { scinname = value; } }

    public string gsImagePath { get { return imagepath; } set { imagepath = value; } }

    public bool gsAutoStart { get { return isAutoStart; } set { isAutoStart = value; } }

    public bool gsGlow { get { return isGlow; } set { isGlow = value; } }

    public Color gsGlowC { get { return glowClr; } set { glowClr = value; } }

    public bool gsTopMost { get { return isTopMost; } set { isTopMost = value; } }

    public bool gsImage { get { return isImage; } set { isImage = value; } }

    public bool gsShut { get { return isShut; } set { isShut = value; } }

    /// <summary>
    /// Uses a WPF Point, which is a pair of doubles.
    /// </summary>
    public Point gsTimeSD { get { return ptTimeSD; } set { ptTimeSD = value; } }
  }
}
