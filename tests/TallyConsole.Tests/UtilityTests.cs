using System.Collections.Generic;
using System.Text;
using TallyConsoleApplication;
using TallyConsoleApplication.CommandProcessor;
using FunctionEvaluator;
using Xunit;

namespace TallyConsole.Tests
{
    public class UtilityTests
    {
        [Fact]
        public void Crc16OfBackupMetadataIsStableAndSeesOneChangedByte()
        {
            // The backup metadata carries this CRC and a restore recomputes it, so the value of a
            // given text must not change between builds, and one changed byte must change it.
            byte[] data = Encoding.ASCII.GetBytes("123456789");
            Assert.Equal(0x4B7A, CRC16.Calculate(data, data.Length));
            data[4] ^= 1;
            Assert.NotEqual(0x4B7A, CRC16.Calculate(data, data.Length));
            Assert.Equal(0, CRC16.Calculate(data, 0));
        }

        [Fact]
        public void CommandRangeExpandsWithPrefixPaddingAndLevel()
        {
            var cp = new CmdProc();
            string[] names = null; string err = null;

            Assert.True(cp.ParseCommand("CAM08-11[2]", ref names, ref err));
            Assert.Equal(new[] { "CAM08[2]", "CAM09[2]", "CAM10[2]", "CAM11[2]" }, names);

            Assert.True(cp.ParseCommand("VTR1,2, 3", ref names, ref err));
            Assert.Equal(new[] { "VTR1", "VTR2", "VTR3" }, names);

            Assert.True(cp.ParseCommand("KEY A-c", ref names, ref err));
            Assert.Equal(new[] { "KEY A", "KEY B", "KEY C" }, names);
        }

        [Fact]
        public void CommandRangeErrorsAreReported()
        {
            var cp = new CmdProc();
            string[] names = null; string err = null;
            Assert.False(cp.ParseCommand("A-5", ref names, ref err));
            Assert.Contains("Mismatch", err);
            Assert.False(cp.ParseCommand("1-5[2", ref names, ref err));
            Assert.Contains("not closed", err);
            Assert.False(cp.ParseCommand("CAM[1]", ref names, ref err));
            Assert.False(cp.ParseCommand("F-A", ref names, ref err));
            Assert.False(cp.ParseCommand("CAM99999999999-1", ref names, ref err));
        }

        [Fact]
        public void BraceMatchingFindsPairsAndTheFunctionAtTheCursor()
        {
            var braces = new List<FuncExprEvaluator.BraceMatchResult>();
            var res = FuncExprEvaluator.Evaluate("AND(NOT(a),b)", 11, braces);
            Assert.True(res.FunctionClosed);
            Assert.Equal("AND", res.ParentFunctionNameAtCursor);
            Assert.Equal(1, res.CurrentParameterIdx);
            Assert.Contains(braces, b => b.OpenBraceIdx == 3 && b.CloseBraceIdx == 12);
            Assert.Contains(braces, b => b.OpenBraceIdx == 7 && b.CloseBraceIdx == 9);
            Assert.Single(FuncExprEvaluator.LocateBraceMatches(braces, 10));

            Assert.False(FuncExprEvaluator.Evaluate("AND(NOT(a,b)", 0, null).FunctionClosed);
        }
    }
}
