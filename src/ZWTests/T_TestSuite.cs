using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ZWLibrary;
using ZwSoft.ZwCAD.Runtime;

namespace ZWTests
{
    /// <summary>
    /// Runs each test type in _tests as a test case and prints one result line per test.
    /// </summary>
    public class T_TestSuite : T_TestCase
    {
        protected List<Type> _tests = new List<Type>();

        /// <summary>
        /// Each test gets a new instance. A failed check or an exception fails only that test, and
        /// the next one still runs. Finalize runs whenever the test was created, so it can end what
        /// Initialize started.
        /// </summary>
        public override void Evaluate()
        {
            foreach (Type type in _tests)
            {
                string failure = Run(type);
                ZWPrinter.Print("\n" + type.Name + (failure == null ? ": OK" : ": FAILED " + failure));
            }
        }

        /// <summary>
        /// Gives null when the test passed, or else why it failed.
        /// </summary>
        private static string Run(Type type)
        {
            T_TestCase test;
            try
            {
                test = (T_TestCase)Activator.CreateInstance(type, true);
            }
            catch (System.Exception e)
            {
                return Describe(e);
            }

            string failure = null;
            try
            {
                ErrorStatus status = test.Initialize();
                if (status != ErrorStatus.OK)
                {
                    failure = "Initialize returned " + status;
                }
                else
                {
                    test.Evaluate();
                }
            }
            catch (System.Exception e)
            {
                failure = Describe(e);
            }

            try
            {
                ErrorStatus status = test.Finalize();
                if (status != ErrorStatus.OK && failure == null)
                {
                    failure = "Finalize returned " + status;
                }
            }
            catch (System.Exception e)
            {
                if (failure == null) failure = Describe(e);
            }
            return failure;
        }

        private static string Describe(System.Exception e)
        {
            while (e is TargetInvocationException && e.InnerException != null)
            {
                e = e.InnerException;
            }
            if (e is ZWAssertException) return e.Message;
            return e.GetType().Name + ": " + e.Message;
        }

        /// <summary>
        /// The top-level classes declared directly in nameSpace; classes of its sub-namespaces and
        /// nested classes are left out.
        /// </summary>
        public static Type[] GetTypesInNamespace(Assembly assembly, string nameSpace)
        {
            return assembly.GetTypes()
                .Where(t => t.IsClass && !t.IsNested && string.Equals(t.Namespace, nameSpace, StringComparison.Ordinal))
                .ToArray();
        }
    }
}
