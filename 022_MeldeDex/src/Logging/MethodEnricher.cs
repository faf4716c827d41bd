/*
 * Adds an ActionName property to Serilog events, naming the application method that logged them.
 * Enrich walks up the call stack, skips frames from the Serilog assembly or from the assembly
 * defining Microsoft.Extensions.Logging.ILogger, and passes every other frame to the name
 * builders. Because each builder uses AddPropertyIfAbsent, the first name written wins and later
 * frames change nothing. The two NameOfFunction builders recover the enclosing type and method
 * from nested types or methods whose names hold angle brackets, as used by async methods,
 * iterators and lambdas. Method_DeclaryingTypeRelevant writes a plain Type.Method(params) name for
 * CalreTec types.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using CalreTec.Logging;
using Microsoft.Extensions.Logging;
using Serilog.Core;
using Serilog.Events;
using Serilog.Extensions.Logging;

namespace MeldeDex.Logging
{

    public class MethodEnricher : ILogEventEnricher
    {
        public void Enrich(LogEvent logEvent, ILogEventPropertyFactory propertyFactory)
        {
            // Starts three frames above this one; the loop's only exit is running off the top of
            // the stack.
            for (int i = 3; ; i++)
            {
                // GetMethod returns null once i passes the outermost frame, which ends the walk.
                var method = new System.Diagnostics.StackFrame(i).GetMethod();
                if (method == null)
                {
                    // Takes effect only when no earlier frame set ActionName.
                    logEvent.AddPropertyIfAbsent(new LogEventProperty("ActionName", new ScalarValue("<unknown method>")));

                    return;
                }
                // The first frame outside the logging assemblies supplies the name; later frames
                // still run the builders, but their values are ignored.
                if (FunctionIsNotTheLogItself(method))
                {
                    // Async methods and iterators run their body in MoveNext of a nested type
                    // named after the method, so the name is taken from that type.
                    if (method.Name == "MoveNext")
                    {
                        NameOfFunctionWehnCommandIsMoveNext(method, logEvent);
                    }
                    else
                    {
                        NameOfFunctionWehnCommandIsNotMoveNext(method, logEvent);
                    }
                    // Fallback for frames the nested-type builders did not name, such as methods
                    // of top-level types.
                    if (method.DeclaringType != null)
                    {
                        Method_DeclaryingTypeRelevant(method, logEvent);
                    }
                }
            }
        }
        private void NameOfFunctionWehnCommandIsMoveNext(MethodBase method, LogEvent logEvent)
        {
            // Only methods of nested types are named here; for a top-level type nothing is added.
            if (method.DeclaringType.DeclaringType != null)
            {
                if (!method.DeclaringType.DeclaringType.FullName.Contains('<'))
                {
                    // Async DoWork in Foo.Bar runs as Foo.Bar+<DoWork>d__3.MoveNext; cutting at
                    // '>' gives <DoWork, trimmed to DoWork, so the name is Foo.Bar.DoWork(). The
                    // parameter list comes from MoveNext, so it is empty.
                    if (method.ReflectedType.Name.Contains('>'))
                    {
                        var methodName = method.DeclaringType.DeclaringType.FullName + "." + method.ReflectedType.Name.Remove(method.ReflectedType.Name.IndexOf('>')).Trim('<', '+') + "(" + string.Join(", ", method.GetParameters().Select(pi => pi.ParameterType.FullName)) + ")";
                        logEvent.AddPropertyIfAbsent(new LogEventProperty("ActionName", new ScalarValue(methodName)));
                    }
                    else
                    {
                        // For a nested type without '>' that has its own MoveNext, the name is
                        // Outer.Nested().
                        var methodName = method.DeclaringType.DeclaringType.FullName + "." + method.ReflectedType.Name + "(" + string.Join(", ", method.GetParameters().Select(pi => pi.ParameterType.FullName)) + ")";
                        logEvent.AddPropertyIfAbsent(new LogEventProperty("ActionName", new ScalarValue(methodName)));
                    }
                }
                else
                {
                    // When the outer type's name also carries angle brackets, it is cut at its
                    // first '>', and '<' and '+' are trimmed from both ends.
                    if (method.ReflectedType.Name.Contains('>'))
                    {
                        var methodName = method.DeclaringType.DeclaringType.FullName.Remove(method.DeclaringType.DeclaringType.FullName.IndexOf('>')).
                            Trim('<', '+') + "." + method.ReflectedType.Name.Remove(method.ReflectedType.Name.IndexOf('>')).Trim('<') + "(" + string.Join(", ", method.GetParameters().Select(pi => pi.ParameterType.FullName)) + ")";
                        logEvent.AddPropertyIfAbsent(new LogEventProperty("ActionName", new ScalarValue(methodName)));
                    }
                    else
                    {
                        // Without '>' in the nested type's name, the outer name is cut at its last
                        // '>' instead of its first.
                        var methodName = method.DeclaringType.DeclaringType.FullName.Remove(method.DeclaringType.DeclaringType.FullName.LastIndexOf('>')).
                            Trim('<', '+') + "." + method.ReflectedType.Name + "(" + string.Join(", ", method.GetParameters().Select(pi => pi.ParameterType.FullName)) + ")";
                        logEvent.AddPropertyIfAbsent(new LogEventProperty("ActionName", new ScalarValue(methodName)));
                    }
                }

            }
        }
        private void NameOfFunctionWehnCommandIsNotMoveNext(MethodBase method, LogEvent logEvent)
        {
            // Same structure as the MoveNext builder, but the method's own name is parsed instead
            // of the nested type's.
            if (method.DeclaringType.DeclaringType != null)
            {
                if (!method.DeclaringType.DeclaringType.FullName.Contains('<'))
                {
                    // A lambda in Load of class Foo runs as <Load>b__0 in Foo+<>c; cut and
                    // trimmed, this gives Foo.Load(...) with the lambda's parameter types.
                    if (method.Name.Contains('>'))
                    {
                        var methodName = method.DeclaringType.DeclaringType.FullName + "." + method.Name.Remove(method.Name.IndexOf('>')).Trim('<', '+') + "(" + string.Join(", ", method.GetParameters().Select(pi => pi.ParameterType.FullName)) + ")";
                        logEvent.AddPropertyIfAbsent(new LogEventProperty("ActionName", new ScalarValue(methodName)));
                    }
                    else
                    {
                        // For an ordinary method of a nested class, Outer+Inner.Run gives
                        // Outer.Run(...), dropping the inner type's name.
                        var methodName = method.DeclaringType.DeclaringType.FullName + "." + method.Name + "(" + string.Join(", ", method.GetParameters().Select(pi => pi.ParameterType.FullName)) + ")";
                        logEvent.AddPropertyIfAbsent(new LogEventProperty("ActionName", new ScalarValue(methodName)));
                    }
                }
                else
                {
                    if (method.Name.Contains('>'))
                    {
                        var methodName = method.DeclaringType.DeclaringType.FullName.Remove(method.DeclaringType.DeclaringType.FullName.IndexOf('>')).
                            Trim('<', '+') + "." + method.Name.Remove(method.Name.IndexOf('>')).Trim('<') + "(" + string.Join(", ", method.GetParameters().Select(pi => pi.ParameterType.FullName)) + ")";
                        logEvent.AddPropertyIfAbsent(new LogEventProperty("ActionName", new ScalarValue(methodName)));
                    }
                    else
                    {
                        var methodName = method.DeclaringType.DeclaringType.FullName.Remove(method.DeclaringType.DeclaringType.FullName.LastIndexOf('>')).
                            Trim('<', '+') + "." + method.Name + "(" + string.Join(", ", method.GetParameters().Select(pi => pi.ParameterType.FullName)) + ")";
                        logEvent.AddPropertyIfAbsent(new LogEventProperty("ActionName", new ScalarValue(methodName)));
                    }
                }

            }
        }
        private bool FunctionIsNotTheLogItself(MethodBase method)
        {
            // Frames without a declaring type are skipped, like logging frames.
            if (method.DeclaringType == null)
            {
                return false;
            }
            var assemblyFrameName = method.DeclaringType.Assembly.ToString();
            var logAssemblyName_Serilog = typeof(Serilog.Log).Assembly.ToString();
            var logAssemblyName_Ext = typeof(Microsoft.Extensions.Logging.ILogger).Assembly.ToString();
            // Compares the last 16 characters of each assembly's display name, which for a
            // strong-named assembly is its public key token. A frame is kept only when its token
            // matches neither logging assembly's, so other assemblies signed with either key are
            // skipped as well.
            if (assemblyFrameName.Remove(0, (assemblyFrameName.Length - 16)) != logAssemblyName_Serilog.Remove(0, (logAssemblyName_Serilog.Length - 16)) &&
                logAssemblyName_Ext.Remove(0, (logAssemblyName_Ext.Length - 16)) != assemblyFrameName.Remove(0, (assemblyFrameName.Length - 16)))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Plain fallback name, used only for types in the CalreTec namespaces.
        /// </summary>
        private void Method_DeclaryingTypeRelevant(MethodBase method, LogEvent logEvent)
        {
            // Only types whose full name starts with CalreTec get this plain name; other frames
            // add nothing, and the walk moves on to outer frames.
            if (method.DeclaringType.FullName.StartsWith("CalreTec"))
            {
                var methodName = method.DeclaringType.FullName + "." + method.Name + "(" + string.Join(", ", method.GetParameters().Select(pi => pi.ParameterType.FullName)) + ")";
                logEvent.AddPropertyIfAbsent(new LogEventProperty("ActionName", new ScalarValue(methodName)));
            }
        }
    }
}
