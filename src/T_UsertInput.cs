/*
 * Test suite that registers the t_StringsSelector_dlg test case by its type.
 */
namespace ZWLibrary
{
  internal class T_UsertInput : ZWTests.T_TestSuite
  {
    public T_UsertInput()
    {
      _tests.Add(typeof(t_StringsSelector_dlg));
    }
  }
}
