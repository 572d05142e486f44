/*
 * Extracts the icons embedded in a file through the Windows shell and turns them into managed Icon
 * objects. IconsFromFile asks ExtractIconEx for the icon count, then fills an array of native
 * handles of the requested size. Each handle then passes through GetManagedIcon, which copies it
 * and releases the handle. LoadFileToList runs this for large icons, keeps the result in the
 * IconsList field and returns it.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

public class IconGet
{
    public enum IconSize : uint {Large=0, Small=1};

       [DllImport("Shell32", EntryPoint = "ExtractIconEx", CharSet = CharSet.Auto)]
    internal static extern int ExtractIconEx(
        [MarshalAs(UnmanagedType.LPTStr)] string lpszFile,
        int nIconIndex,
        IntPtr[] phIconLarge,
        IntPtr[] phIconSmall,
        int nIcons);


	private Icon[] IconsList;
	
	const uint SHGFI_ICON = 0x100;
    const uint SHGFI_USEFILEATTRIBUTES = 0x10;
	
    struct SHFILEINFO
    {
        public IntPtr hIcon;
        public int iIcon;
        public uint dwAttributes;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
        public string szDisplayName;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
        public string szTypeName;
    }
    [DllImport("shell32.dll")]
    private static extern IntPtr SHGetFileInfo(string pszPath, uint dwFileAttributes, ref SHFILEINFO psfi, uint cbSizeFileInfo, uint uFlags);

    [DllImport("user32.dll", CharSet=CharSet.Auto)]
    private static extern bool DestroyIcon(IntPtr handle);
    
    public static Icon[] IconsFromFile(string Filename, IconSize Size)
    {
        // With index -1 and both arrays null, ExtractIconEx extracts nothing and returns how many
        // icons the file holds; that count sizes both arrays below.
        int IconsCount = ExtractIconEx(Filename, -1, null, null, 0);
        IntPtr[] PtrIcons = new IntPtr[IconsCount];
        // Only one output array is passed, so only icons of the requested size are extracted,
        // starting from index 0.
        if (Size == IconSize.Small)
        { ExtractIconEx(Filename, 0, null, PtrIcons, IconsCount); }
        else
        { ExtractIconEx(Filename, 0, PtrIcons, null, IconsCount); }

        Icon SingleIcon;
        Icon[] IconsList = new Icon[IconsCount];
        // If one handle fails to convert, the loop stops there, the message is written to the
        // console, and the remaining slots of the returned array stay null.
        try
        {
            for (int i = 0; i < IconsCount; i++)
            {
                SingleIcon = Icon.FromHandle(PtrIcons[i]);
                IconsList[i] = GetManagedIcon(ref SingleIcon);
            }
        }
        catch (Exception ex) { Console.WriteLine(ex.Message); }
        return IconsList;
    }
    /// <summary>
    /// The clone is returned and the native handle of the passed icon is released with DestroyIcon,
    /// so that icon must not be used after this call.
    /// </summary>
    public static Icon GetManagedIcon(ref Icon UnmanagedIcon)
    {
       Icon ManagedIcon = (Icon)UnmanagedIcon.Clone();
       DestroyIcon(UnmanagedIcon.Handle);
       return ManagedIcon;
    }

    public Icon[] LoadFileToList(string Filename)
    {
        try
        {
            ImageList img = new ImageList();
            img.ColorDepth = ColorDepth.Depth32Bit;
            img.ImageSize = new System.Drawing.Size(32, 32);

            IconsList = IconGet.IconsFromFile(Filename, IconGet.IconSize.Large);
            img.Images.Clear();
            foreach (Icon i in IconsList)
            { img.Images.Add(i); }
        }
        catch (Exception ex) { Console.WriteLine(ex.Message); }
        return IconsList;
    }
}
