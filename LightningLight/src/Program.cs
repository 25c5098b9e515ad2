using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace LightningLight
{
static class Program
{
/// <summary>
/// Builds the main form from the command line, runs it and returns its error code as the exit
/// code.
/// </summary>
[STAThread]
static int Main(string[] args)
{
    Application.EnableVisualStyles();
    Application.SetCompatibleTextRenderingDefault(false);

    MainForm mainForm = new MainForm(new List<string>(args));
    Application.Run(mainForm);

    return mainForm.GetReturnApplicationCode();
}
}
}
