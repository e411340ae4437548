// Stand-in for a Noah module program: the program path of a module registered with the Noah client
// stand-in (stubs/NoahClient), which starts it when the module is launched. It prints the arguments it
// was started with (/ACTION:<id>, /PRINT:<id>, ...) and runs until its standard input is closed, which
// is how the Noah client stand-in asks it to close.
using System;

namespace StandInModule
{
    static class Program
    {
        static int Main(string[] args)
        {
            Console.WriteLine("Module started: {0}", string.Join(" ", args));
            Console.In.ReadToEnd();
            Console.WriteLine("Module closed");
            return 0;
        }
    }
}
