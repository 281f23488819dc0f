/*
 * Checks the SoldaTor display helpers and folder helpers with xUnit facts. One fact formats effect
 * parameter values, enum labels and genre names. The other reads and redirects the FUSE folder
 * paths and repairs escaped XML text, relying on TestFolders having set the shared documents path
 * first.
 */
using System.IO;
using System.Linq;
using Jalvavik.Fuse.GeneralUtil;
using Jalvavik.Fuse.SoldaTor;
using Xunit;

namespace Jalvavik.Fuse.Tests
{
    public class SoldaTorTests
    {
        [Fact]
        public void DisplayStringsShowNumericEnumAndGenreValues()
        {
            Assert.Equal(" 100%", DisplayStrings.dispFxParmValue(ParamTypes.eFxParmTypePercent, 0xFFFF));
            Assert.Equal("-50%", DisplayStrings.dispFxParmValue(ParamTypes.eFxParmTypePercent5050, 0));
            Assert.Equal(" 570ms", DisplayStrings.dispFxParmValue(ParamTypes.eFxParmTypeDelayTimeMinMaxFull, 0x8000));
            Assert.Equal(" 501", DisplayStrings.dispFxParmValue(ParamTypes.eFxParmTypeCmpRatio, 0x8000));
            Assert.Equal("On", DisplayStrings.dispFxParmEnum(ParamTypes.eFxParmTypeOffOn, 1));
            Assert.Equal("Off", DisplayStrings.dispFxParmEnum(ParamTypes.eFxParmTypeCabSim, 0));
            Assert.Equal(2, DisplayStrings.fxInfoParmQueryEnumListLength((uint)ParamTypes.eFxParmTypeOffOn));
            // The list length drives the range below, so every label of this enum type is checked
            // in order.
            int noOff = DisplayStrings.fxInfoParmQueryEnumListLength((uint)ParamTypes.eFxParmTypeLowMaxNoOff);
            Assert.Equal(new[] { "Low", "Mid", "High", "Max" },
                Enumerable.Range(0, noOff).Select(i => DisplayStrings.dispFxParmEnum(ParamTypes.eFxParmTypeLowMaxNoOff, (ushort)i)));
            // A parameter type with no enum labels yields "None", as does the out-of-range genre
            // value below.
            Assert.Equal("None", DisplayStrings.dispFxParmEnum(ParamTypes.eFxParmTypePercent, 1));
            Assert.Equal("Rock & Roll", DisplayStrings.GetGenreDisplayName(Genre.RockAndRoll));
            Assert.Equal("None", DisplayStrings.GetGenreDisplayName((Genre)(-2)));
        }

        [Fact]
        public void GlobalStringsCreatesTheFuseFoldersAndRepairsXml()
        {
            // Reading Root runs the TestFolders static constructor, which points the documents
            // folder at this temporary root before any path below is read.
            string root = TestFolders.Root;
            Assert.Equal(Path.Combine(root, "AmpData"), GlobalStrings.AmpFuseFilesPath);
            Assert.True(Directory.Exists(GlobalStrings.PresetFilesPath));
            Assert.Equal(Path.Combine(root, "Audio", "MIDI"), GlobalStrings.MidiFilesPath);
            Assert.True(Directory.Exists(GlobalStrings.MidiFilesPath));
            GlobalStrings.FuseDocumentsPath = Path.Combine(root, "Moved");
            Assert.Equal(Path.Combine(root, "Moved", "AmpData"), GlobalStrings.AmpFuseFilesPath);
            // Restores the shared static path so later checks and other tests see the temporary
            // root again.
            GlobalStrings.FuseDocumentsPath = root;
            Assert.Equal(Path.Combine(root, "AmpData"), GlobalStrings.AmpFuseFilesPath);
            // Each doubly escaped entity loses one level of escaping, while the single &amp; stays
            // as it is.
            Assert.Equal("<a b=\"R&amp;B's\"/>", GlobalStrings.FixDoubleEncodedXml("<a b=\"R&amp;amp;B&amp;apos;s\"/>"));
            Assert.Equal("<R&B>", CorrectStrings.UnEscapeXML("&lt;R&amp;B&gt;"));
            Assert.Equal("R&&B", CorrectStrings.DisplayAmpersand("R&B"));
        }
    }
}
