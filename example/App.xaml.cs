using System.Windows;

namespace VelnoLin.Fundamentals.UI.Controls.Example
{
    public partial class App : Application
    {
    }
}
