using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

namespace TelroNia
{
    /// <summary>
    /// Win32 imports: the private profile (INI) functions of kernel32 and the key state of user32.
    /// </summary>
    internal static class UnsafeNativeMethods
    {
        [DllImport("kernel32.dll", CharSet = CharSet.Ansi)]
        internal static extern int GetPrivateProfileString(string lpAppName, string lpKeyName, string lpDefault, StringBuilder lpReturnedString, int nSize, string lpFileName);

        [DllImport("kernel32.dll", CharSet = CharSet.Ansi)]
        internal static extern int WritePrivateProfileString(string lpAppName, string lpKeyName, string lpString, string lpFileName);

        [DllImport("user32.dll")]
        internal static extern short GetAsyncKeyState(Keys vKey);
    }
}
