namespace baseCode8.My
{
    /// <summary>
    /// The members of Visual Basic's My namespace that the application uses: the default
    /// instance of the main window and the assembly's name.
    /// </summary>
    internal static class MyProject
    {
        internal static class Forms
        {
            private static baseCode8.fMain _fMain;

            internal static baseCode8.fMain fMain
            {
                get { return _fMain ?? (_fMain = new baseCode8.fMain()); }
                set { _fMain = value; }
            }
        }

        internal static class Application
        {
            internal static class Info
            {
                internal static string AssemblyName
                {
                    get { return typeof(MyProject).Assembly.GetName().Name; }
                }
            }
        }
    }
}
