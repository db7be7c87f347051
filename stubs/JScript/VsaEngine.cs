// Replacement for Microsoft.JScript.Vsa.VsaEngine (Microsoft.JScript.dll, which Mono lacks). The
// engine is a Jint JavaScript engine; Eval.JScriptEvaluate runs code on it.
namespace Microsoft.JScript.Vsa
{
    public class VsaEngine
    {
        internal readonly Jint.Engine Engine = new Jint.Engine();

        public static VsaEngine CreateEngine()
        {
            return new VsaEngine();
        }
    }
}
