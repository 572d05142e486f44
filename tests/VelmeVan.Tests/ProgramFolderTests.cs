using System.Reflection;
using System.Reflection.Metadata;
using System.Reflection.PortableExecutable;
using Xunit;

// WPF does not run here: these read the program folder that the build made, as the program uses it.
public class ProgramFolderTests
{
    static readonly string Dir = typeof(ProgramFolderTests).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>()
        .Single(a => a.Key == "ProgramDir").Value!;

    static T Read<T>(string file, Func<PEReader, MetadataReader, T> read)
    {
        using var pe = new PEReader(File.OpenRead(Path.Combine(Dir, file)));
        return read(pe, pe.GetMetadataReader());
    }

    [Fact] // SolnebexStart.LoadScin: every public class in Scin/*.2sc that implements IScin.IScin
    public void EachScinFileExportsOneSkinAndTheyAreTheFive()
    {
        var names = new List<string>();
        foreach (var file in Directory.GetFiles(Path.Combine(Dir, "Scin"), "*.2sc"))
        {
            var skins = Read(file, (pe, md) => md.TypeDefinitions.Select(md.GetTypeDefinition)
                .Where(t => (t.Attributes & TypeAttributes.Public) != 0 && (t.Attributes & TypeAttributes.Interface) == 0)
                .Where(t => t.GetInterfaceImplementations().Select(i => md.GetInterfaceImplementation(i).Interface)
                    .Any(h => h.Kind == HandleKind.TypeReference && md.GetString(md.GetTypeReference((TypeReferenceHandle)h).Name) == "IScin"
                        && md.GetString(md.GetTypeReference((TypeReferenceHandle)h).Namespace) == "IScin"))
                .Select(t => md.GetString(t.Name)).ToList());
            Assert.Single(skins);
            names.Add(skins[0]);
        }
        Assert.Equal(new[] { "Dalvitix", "DoubleScin", "LoveScin", "OrientScin", "TYsc" }, names.Order());
    }
}
