using System.Data;
using FenveZa.TorsaRex.PowerSystemDiagTool;
using Xunit;

namespace TorsaRex.Tests
{
    /// <summary>
    /// The board discovery (PowerSystemDiscovery) writes the WPF tree view directly, so it cannot run
    /// on Mono; what is tested is the parameter list each kind of board shows.
    /// </summary>
    public class PowerSystemDiagTests
    {
        [Fact]
        public void EachBoardListsItsOwnParameters_AndAStatusNodeNone()
        {
            DataTable rectifierAux = new PowerNode("Rectifier Auxiliary 1", PowerNodeType.RectifierAuxiliary, @"\Power Module").PowerNodeParameterData;
            Assert.Equal(11, rectifierAux.Rows.Count);
            Assert.Equal("Rectifier Auxiliary Board Node Number", rectifierAux.Rows[0]["ParameterName"]);
            Assert.Equal("25", rectifierAux.Rows[10]["ParameterNumber"]);

            Assert.Equal(39, new PowerNode("Power Module", PowerNodeType.PowerBoard, "").PowerNodeParameterData.Rows.Count);
            Assert.Equal(33, new PowerNode("Parallel Interface 1", PowerNodeType.ParallelInterface, "").PowerNodeParameterData.Rows.Count);
            Assert.Equal(9, new PowerNode("Rectifier", PowerNodeType.Rectifier, "").PowerNodeParameterData.Rows.Count);

            DataTable status = new PowerNode("Drive is not online", PowerNodeType.None, "Drive is not online").PowerNodeParameterData;
            Assert.Equal(0, status.Rows.Count);
            Assert.Equal(2, status.Columns.Count);
        }
    }
}
