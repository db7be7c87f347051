// Replacement for Microsoft.JScript.Eval (Microsoft.JScript.dll, which Mono lacks): evaluates the
// source with Jint and returns the result as a .NET value (a number as a boxed double, a string
// as a string), as JScript does.
using Microsoft.JScript.Vsa;

namespace Microsoft.JScript
{
    public class Eval
    {
        public static object JScriptEvaluate(object source, VsaEngine engine)
        {
            return engine.Engine.Execute(source.ToString()).GetCompletionValue().ToObject();
        }
    }
}
