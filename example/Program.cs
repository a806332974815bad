using System;
using System.Windows.Forms;
using UserControlSdcardWriterReader;

// Example host: puts the control on a form and runs it, from a working directory that holds
// what the control loads (its pictures, psdread.exe and psdwrite.exe).
static class Program
{
    [STAThread]
    static void Main()
    {
        Form form = new Form();
        form.Text = "SD card writer and reader";
        UserControl1 control = new UserControl1();
        form.ClientSize = control.Size;
        form.Controls.Add(control);
        Application.Run(form);
    }
}
