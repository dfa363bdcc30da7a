/*
 * Refreshes the display. UpdateScreen redraws through the editor, while Run sends the REGEN
 * command through Cmd.Execute; the trailing space in the command string acts as Enter.
 */
using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.Geometry;
using ZwSoft.ZwCAD.Runtime;


namespace ZWLibrary
{
    public class Regen
    {
        static string _NAME = "_REGEN ";

        /// <summary>
        /// 重画图形
        /// </summary>
        public static void UpdateScreen()
        {
            Application.DocumentManager.MdiActiveDocument.Editor.UpdateScreen();
        }
        /// <summary>
        /// 重生成图形
        /// </summary>
        public static void Run()
        {
            
            Cmd.Execute(_NAME);
        }
    }
}
