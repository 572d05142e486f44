/*
 * Checks the program folder that the build produced by reading its files and assembly metadata
 * directly, without loading or running any of them. The folder path comes from the test assembly's
 * ProgramDir metadata attribute. Read opens a file under that folder with a PEReader, passes the
 * PE reader and the metadata reader to a query, and disposes the PE reader afterwards. Each test
 * gives Read a different query: interface implementations, an embedded resource blob, or the
 * user-string heap.
 */
using System.Reflection;
using System.Reflection.Metadata;
using System.Reflection.Metadata.Ecma335;
using System.Reflection.PortableExecutable;
using System.Resources;
using Xunit;

// WPF does not run here: these read the program folder that the build made, as the program uses it.
public class ProgramFolderTests
{
    /// <summary>
    /// Single throws if there are zero or several ProgramDir entries, so every test fails while the
    /// type initialises.
    /// </summary>
    static readonly string Dir = typeof(ProgramFolderTests).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>()
        .Single(a => a.Key == "ProgramDir").Value!;
    static readonly byte[] Png = { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10 };

    static T Read<T>(string file, Func<PEReader, MetadataReader, T> read)
    {
        // Path.Combine returns the second path when it is rooted, so the full paths from
        // Directory.GetFiles pass through unchanged.
        using var pe = new PEReader(File.OpenRead(Path.Combine(Dir, file)));
        return read(pe, pe.GetMetadataReader());
    }

    [Fact] // SolnebexStart.LoadScin: every public class in Scin/*.2sc that implements IScin.IScin
    public void EachScinFileExportsOneSkinAndTheyAreTheFive()
    {
        var names = new List<string>();
        foreach (var file in Directory.GetFiles(Path.Combine(Dir, "Scin"), "*.2sc"))
        {
            // A type counts only if it implements, through a TypeReference, an interface whose
            // name and namespace are both IScin, so that interface must be declared in another
            // assembly.
            var skins = Read(file, (pe, md) => md.TypeDefinitions.Select(md.GetTypeDefinition)
                .Where(t => (t.Attributes & TypeAttributes.Public) != 0 && (t.Attributes & TypeAttributes.Interface) == 0)
                .Where(t => t.GetInterfaceImplementations().Select(i => md.GetInterfaceImplementation(i).Interface)
                    .Any(h => h.Kind == HandleKind.TypeReference && md.GetString(md.GetTypeReference((TypeReferenceHandle)h).Name) == "IScin"
                        && md.GetString(md.GetTypeReference((TypeReferenceHandle)h).Namespace) == "IScin"))
                .Select(t => md.GetString(t.Name)).ToList());
            Assert.Single(skins);
            names.Add(skins[0]);
        }
        // Order sorts the names, so the order in which files are listed does not matter, but a
        // duplicate or a missing skin fails.
        Assert.Equal(new[] { "Dalvitix", "DoubleScin", "LoveScin", "OrientScin", "TYsc" }, names.Order());
    }

    [Fact] // TrayUp and OnContextMenu load these; TYsc's constructor loads its picture by pack URI
    public void ShippedPicturesAreThereAndValid()
    {
        // The range [..4] throws if the file is shorter than four bytes.
        Assert.Equal(new byte[] { 0, 0, 1, 0 }, File.ReadAllBytes(Path.Combine(Dir, "Icon/solnebex.ico"))[..4]);
        Assert.Equal(Png, File.ReadAllBytes(Path.Combine(Dir, "Image/pref.png"))[..8]);
        Assert.Equal(Png, File.ReadAllBytes(Path.Combine(Dir, "Image/close.png"))[..8]);

        var resources = Read("Scin/TYsc.2sc", (pe, md) =>
        {
            var res = md.GetManifestResource(md.ManifestResources.Single(h => md.GetString(md.GetManifestResource(h).Name) == "TYsc.g.resources"));
            // In the CLI resources directory, each manifest resource sits at its Offset as an
            // Int32 length followed by that many bytes.
            var blob = pe.GetSectionData(pe.PEHeaders.CorHeader!.ResourcesDirectory.RelativeVirtualAddress).GetReader();
            blob.Offset = (int)res.Offset;
            return blob.ReadBytes(blob.ReadInt32());
        });
        // pack://application:,,,/TYsc;component/Image/Tigr2.png is looked up lower-cased
        new ResourceReader(new MemoryStream(resources)).GetResourceData("image/tigr2.png", out _, out var picture);
        // GetResourceData puts an Int32 length in front of stream and byte-array data, so the
        // picture's own bytes start at index 4.
        Assert.Equal(Png, picture[4..12]);
    }

    [Fact] // SpeedMenuCreator.ReturnMenu and SpeedMenuItem.IconToBmp save where SolnebexStart lists menus
    public void SpeedMenuSavesIntoTheProgramsMenuFolder()
    {
        var strings = Read("SpeedMenu.dll", (pe, md) =>
        {
            var all = new List<string>();
            // User-string handles start at heap offset 1, past the empty entry at 0, and
            // GetNextHandle returns a nil handle after the last one.
            for (var h = MetadataTokens.UserStringHandle(1); !h.IsNil; h = md.GetNextHandle(h)) all.Add(md.GetUserString(h));
            return all;
        });
        // Trailing slashes are trimmed so that a literal ending in "/Menu/" also matches; the test
        // expects exactly two such literals.
        var folders = strings.Select(s => s.TrimEnd('/')).Where(s => s.EndsWith("/Menu"));
        Assert.Equal(new[] { "/ZenveDex/Menu", "/ZenveDex/Menu" }, folders);
    }
}
