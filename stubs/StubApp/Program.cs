// Stand-in for the installed app: one window titled with its own name, nothing more.
using System.Windows.Forms;

static class Program
{
    static void Main()
    {
        Application.Run(new Form { Text = Application.ProductName });
    }
}
