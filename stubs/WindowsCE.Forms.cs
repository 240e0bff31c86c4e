// Stand-in for Microsoft.WindowsCE.Forms, the phone's platform and soft keyboard.
// A desktop has no soft keyboard: InputPanel only keeps its Enabled flag.
namespace Microsoft.WindowsCE.Forms
{
    public enum WinCEPlatform { Unknown, PocketPC, Smartphone }

    public static class SystemSettings
    {
        // The program was made for a touch-screen Windows Mobile phone.
        public static WinCEPlatform Platform { get { return WinCEPlatform.PocketPC; } }
    }

    public class InputPanel
    {
        public bool Enabled { get; set; }
    }
}
