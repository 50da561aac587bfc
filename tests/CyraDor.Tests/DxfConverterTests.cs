using System.IO;
using RalneVo.DxfLibrary.v2;
using Xunit;

namespace CyraDor.Tests
{
    public class DxfConverterTests
    {
        static bool Convert(string[] entities, out string[] text, out string report)
        {
            string dxf = Path.GetTempFileName(), txt = Path.GetTempFileName();
            File.WriteAllLines(dxf, new[] { "0", "SECTION", "2", "ENTITIES" });
            File.AppendAllLines(dxf, entities);
            File.AppendAllLines(dxf, new[] { "0", "ENDSEC", "0", "EOF" });
            report = "";
            bool ok = new Converte().DxfToTxt(dxf, txt, ref report);
            text = File.ReadAllLines(txt);
            return ok;
        }

        [Fact]
        public void JoinsEntitiesIntoOutlineThenHoles()
        {
            // A circle hole comes first in the file; the outline's lines and its arc (drawn
            // counter-clockwise, walked clockwise here) are out of order and partly reversed.
            Assert.True(Convert(new[] {
                "0", "CIRCLE", "8", "0", "10", "20", "20", "20", "40", "5",
                "0", "LINE", "8", "0", "10", "100", "20", "0", "11", "0", "21", "0",
                "0", "ARC", "8", "0", "10", "50", "20", "50", "40", "50", "50", "0", "51", "180",
                "0", "LWPOLYLINE", "100", "AcDbPolyline", "90", "2", "70", "1", "10", "60", "20", "20", "42", "1", "10", "80", "20", "20", "42", "1",
                "0", "LINE", "8", "0", "10", "100", "20", "0", "11", "100", "21", "50",
                "0", "LINE", "8", "0", "10", "0", "20", "0", "11", "0", "21", "50" }, out string[] text, out _));
            Assert.Equal(new[] {
                "0;100;0", "1;100;0", "1;0;0", "1;0;50", "2;100;50;50;50", "1;100;0",
                "0;25;20", "1;25;20", "3;25;20;20;20",
                "0;60;20", "1;60;20", "3;80;20;70;20", "3;60;20;70;20" }, text);
        }

        [Fact]
        public void OpenChainIsNoContour()
        {
            Assert.False(Convert(new[] {
                "0", "LINE", "10", "0", "20", "0", "11", "10", "21", "0",
                "0", "LINE", "10", "10", "20", "0", "11", "10", "21", "10" }, out _, out string report));
            Assert.NotEqual("", report);
        }
    }
}
