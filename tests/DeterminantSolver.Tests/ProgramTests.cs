/*
 * Checks the built program file without running it. One test loads the assembly and copies every
 * entry of its g.resources into byte arrays, then looks for the window markup and its images. The
 * other tests read method bodies as raw IL through PEReader and the metadata tables. ILOf finds a
 * MainWindow method's IL, and HandlersJoinedIn scans it for the methods whose address it takes.
 */
using System.Collections;
using System.Reflection;
using System.Reflection.Metadata;
using System.Reflection.Metadata.Ecma335;
using System.Reflection.PortableExecutable;
using System.Resources;
using System.Text;
using Xunit;

namespace DeterminantSolver.Tests;

// WPF does not run on Linux: these tests read the DeterminantSolver.exe that the build produced.
public class ProgramTests
{
    /// <summary>
    /// The path comes from the one assembly metadata entry keyed "Program", and Single throws if
    /// there is none or more than one.
    /// </summary>
    static readonly string Program = typeof(ProgramTests).Assembly
        .GetCustomAttributes<AssemblyMetadataAttribute>().Single(a => a.Key == "Program").Value!;

    [Fact]
    public void ProgramHoldsTheWindowAndEveryImageItLoads()
    {
        var resources = new Dictionary<string, byte[]>();
        using (var stream = Assembly.LoadFile(Program).GetManifestResourceStream("DeterminantSolver.g.resources")!)
        using (var reader = new ResourceReader(stream))
            foreach (DictionaryEntry entry in reader)
            {
                // Each resource value is a stream, so its bytes are copied out while the reader
                // and its stream are still open.
                var copy = new MemoryStream();
                ((Stream)entry.Value!).CopyTo(copy);
                resources[(string)entry.Key] = copy.ToArray();
            }

        foreach (var name in new[] { "mainwindow.baml", "header.jpg", "close.jpg", "closefade.jpg", "minimize.jpg", "minimizefade.jpg" })
            Assert.True(resources.ContainsKey(name), name + " is not in the program");
        // The BAML is binary, but decoding it lets Contains find file names stored as text inside
        // it.
        var baml = Encoding.UTF8.GetString(resources["mainwindow.baml"]);
        foreach (var source in new[] { "header.jpg", "close.jpg", "minimize.jpg" })
            Assert.Contains(source, baml);
    }

    [Fact]
    public void WindowJoinsEachHandler()
    {
        // Assert.Equal compares in order, so the list must match the order of the ldftn
        // instructions in Connect.
        Assert.Equal(
            new[] { "AppHeader_MouseDown", "closeButton_MouseLeftButtonUp", "closeButton_IsMouseDirectlyOverChanged",
                "rb3_Checked", "rb4_Checked", "rb5_Checked", "rb6_Checked", "calculate_Click",
                "minimizeButton_MouseLeftButtonUp", "minimizeButton_IsMouseDirectlyOverChanged" },
            HandlersJoinedIn("System.Windows.Markup.IComponentConnector.Connect"));
        Assert.Equal(new[] { "textBox_KeyDown" }, HandlersJoinedIn("TB_Generator"));
    }

    // Calculate reads "1.5" as one and a half whatever the culture.
    [Fact]
    public void CalculateReadsEntriesInTheInvariantCulture()
    {
        using var pe = new PEReader(File.OpenRead(Program));
        var md = pe.GetMetadataReader();
        var invariant = md.MemberReferences.Single(r => md.GetString(md.GetMemberReference(r).Name) == "get_InvariantCulture");
        // A call is opcode 0x28 followed by the four-byte token; BitConverter gives that token in
        // the machine's byte order.
        var call = new byte[] { 0x28 }.Concat(BitConverter.GetBytes(MetadataTokens.GetToken(invariant))).ToArray();
        Assert.True(ILOf(pe, md, "calculate_Click").AsSpan().IndexOf(call) >= 0);
    }

    static byte[] ILOf(PEReader pe, MetadataReader md, string methodName)
    {
        var window = md.TypeDefinitions.Select(md.GetTypeDefinition).Single(t => md.GetString(t.Name) == "MainWindow");
        var method = window.GetMethods().Select(md.GetMethodDefinition).Single(m => md.GetString(m.Name) == methodName);
        return pe.GetMethodBody(method.RelativeVirtualAddress).GetILBytes()!;
    }

    // Names of the MainWindow methods whose address the given method takes (ldftn), in order.
    static List<string> HandlersJoinedIn(string methodName)
    {
        using var pe = new PEReader(File.OpenRead(Program));
        var md = pe.GetMetadataReader();
        var il = ILOf(pe, md, methodName);
        var names = new List<string>();
        // ldftn is FE 06 plus a four-byte token, so the last token byte sits at i + 5.
        for (int i = 0; i + 5 < il.Length; i++)
            if (il[i] == 0xFE && il[i + 1] == 0x06)
            {
                // The cast assumes the token names a method definition in this assembly.
                var handle = (MethodDefinitionHandle)MetadataTokens.EntityHandle(BitConverter.ToInt32(il, i + 2));
                names.Add(md.GetString(md.GetMethodDefinition(handle).Name));
            }
        return names;
    }
}
