/*
 * Exercises the Basis path helpers on Windows-style strings: taking off the directory, the last
 * directory component, the file name and the extension, splitting a path into parts, and swapping
 * the extension.
 */
using Xunit;

namespace dBase.Tests
{
    public class BasisTests
    {
        [Fact]
        public void Pfadhilfen_zerlegenWindowsPfade()
        {
            Assert.Equal(@"C:\data", Basis.getPath(@"C:\data\a.dbf"));
            // With no directory part, getPath yields the empty string.
            Assert.Equal("", Basis.getPath("a.dbf"));

            Assert.Equal("sub", Basis.getLastPath(@"C:\data\sub"));
            // A trailing backslash doesn't change the last component, but a drive root comes back
            // whole.
            Assert.Equal("sub", Basis.getLastPath(@"C:\data\sub\"));
            Assert.Equal(@"C:\", Basis.getLastPath(@"C:\"));

            Assert.Equal("a.dbf", Basis.getFilename(@"C:\data\a.dbf"));
            Assert.Equal("a.dbf", Basis.getFilename("a.dbf"));
            // The extension comes back without its dot and in lower case, although the path has
            // "A.DBF".
            Assert.Equal("dbf", Basis.getFilenameExt(@"C:\data\A.DBF"));

            string path, filename, name, ext;
            Basis.splitFilename(@"C:\data\a.dbf", out path, out filename);
            // Unlike getPath, the directory part here keeps its trailing backslash.
            Assert.Equal(@"C:\data\", path);
            Assert.Equal("a.dbf", filename);
            // Dots in the directory "d.x" and inside the name "a.b" don't count: only the last dot
            // of the file name starts the extension, which keeps the dot.
            Basis.splitFilename(@"C:\d.x\a.b.dbf", out path, out name, out ext);
            Assert.Equal(@"C:\d.x\", path);
            Assert.Equal("a.b", name);
            Assert.Equal(".dbf", ext);
            Basis.splitFilename(@"C:\d.x\liesmich", out path, out name, out ext);
            Assert.Equal("liesmich", name);
            Assert.Equal("", ext);

            Assert.Equal(@"C:\data\a.txt", Basis.changeFilenameExt(@"C:\data\a.dbf", "txt"));
            // A name without an extension is returned unchanged.
            Assert.Equal("liesmich", Basis.changeFilenameExt("liesmich", "txt"));
        }
    }
}
