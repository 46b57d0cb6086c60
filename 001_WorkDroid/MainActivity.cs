// The Android head's start: what MainActivity.OnCreate did (Forms.Init, LoadApplication(new App())),
// on the phone stand-in stubs/FormsPlatform, which runs the app and its text screen until `quit`.
using FormsPlatform;

namespace Work.Droid
{
    public static class MainActivity
    {
        public static int Main()
        {
            Phone.Init();
            return Phone.LoadApplication(() => new App());
        }
    }
}
