/*
 * JScript's Eval returns numbers whose ToString drops a zero fraction, so 7/2 prints 3.5 and 1.5*2
 * prints 3, the text VariablePlayCommand would show for such results.
 */
using Microsoft.JScript;
using Microsoft.JScript.Vsa;
using Xunit;

namespace TA.Player.Tests.JScript
{
    public class EvalTests
    {
        [Fact]
        public void ArithmeticGivesTheNumberAsVariablePlayCommandPrintsIt()
        {
            VsaEngine engine = VsaEngine.CreateEngine();

            Assert.Equal("3.5", Eval.JScriptEvaluate("7/2", engine).ToString());
            Assert.Equal("3", Eval.JScriptEvaluate("1.5*2", engine).ToString());
        }
    }
}
