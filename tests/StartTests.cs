/*
 * Runs the plugin host and a small test suite against scripted console input, then checks the
 * printed text. Each test starts a fresh drawing, and Host.Run feeds the input to the action and
 * returns its output for substring checks.
 */
using System;
using System.Collections.Generic;
using Xunit;
using ZWTests;

namespace ZWLibrary.Tests
{
    public class StartTests
    {
        [Fact]
        public void HostLoadsThePluginAndRunsItsCommands()
        {
            Host.NewDrawing();
            // "ztt" runs the bundled tests, and the second line checks that an unknown name gets
            // reported.
            var output = Host.Run("ztt\nno_such_command\n", () => ZWLibraryHost.Program.Main());
            foreach (var name in new[] { "T_ActiveView", "T_DrawTable", "T_GroupCreator", "T_XRecord" })
                Assert.Contains("\n" + name + ": ", output);
            Assert.Contains("Unknown command \"no_such_command\".", output);
        }

        public class FailingCheck : T_TestCase
        {
            public override void Evaluate() { ZWAssert.Equals(2, 3); }
        }

        public class PassingCheck : T_TestCase
        {
            /// <summary>
            /// This reports OK only if the 0.4 gap between 1.0 and 1.4 is accepted with 0.5 as the
            /// third argument.
            /// </summary>
            public override void Evaluate() { ZWAssert.Equals("a", "a"); ZWAssert.Equals(1.0, 1.4, 0.5); }
        }

        class Suite : T_TestSuite
        {
            /// <summary>
            /// Fills the inherited list, so the suite runs just the given test types.
            /// </summary>
            public Suite(params Type[] tests) { _tests.AddRange(tests); }
        }

        [Fact]
        public void SuiteReportsEachTestAndAFailedCheckFailsOnlyItsTest()
        {
            Host.NewDrawing();
            var output = Host.Run("", () => new Suite(typeof(FailingCheck), typeof(PassingCheck)).Evaluate());
            // The message shows that the first argument is the actual value and the second is the
            // expected one.
            Assert.Contains("FailingCheck: FAILED expected 3, got 2", output);
            Assert.Contains("PassingCheck: OK", output);
        }
    }
}
