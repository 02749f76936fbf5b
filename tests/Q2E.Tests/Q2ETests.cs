using System;
using System.Windows.Forms;
using Xunit;

namespace Q2E.Tests
{
    public class Q2ETests
    {
        [Fact]
        public void Start_opens_the_window()
        {
            string title = null, button = null;
            EventHandler idle = null;
            idle = (s, e) =>
            {
                Application.Idle -= idle;
                title = Application.OpenForms[0].Text;
                button = Application.OpenForms[0].Controls["button1"].Text;
                Application.Exit();
            };
            Application.Idle += idle;
            typeof(Form1).Assembly.EntryPoint.Invoke(null, null);
            Assert.Equal("Quaternion 2 Euler", title);
            Assert.Equal("Open File", button);
        }
    }
}
