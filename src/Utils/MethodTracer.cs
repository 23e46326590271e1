/*
 * Traces a method as a scope. The constructor writes Enter with the type and method name, and
 * Dispose writes Leave, so a using block around a method body brackets its messages.
 */
using System;
using System.Diagnostics;

namespace Quariza.Utils.Diagnostics
{
    /// <summary>
    /// Traces a method's entry, its messages and errors, and its exit through System.Diagnostics tracing.
    /// </summary>
    public class MethodTracer : IDisposable
    {
        private string m_Method;

        public MethodTracer(Type type, StackFrame frame)
        {
            // A frame without a method gives "?" in place of the name, e.g. "Ns.Type.?".
            m_Method = type.FullName + "." + (frame.GetMethod() != null ? frame.GetMethod().Name : "?");
            Trace.WriteLine("Enter " + m_Method);
        }

        public void TraceVerbose(string message)
        {
            Trace.WriteLine(m_Method + ": " + message);
        }

        public void TraceError(Exception exception)
        {
            Trace.TraceError(m_Method + ": " + exception);
        }

        public void Dispose()
        {
            Trace.WriteLine("Leave " + m_Method);
        }
    }
}
