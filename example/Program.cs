using System;
using System.Linq;
using System.Reflection;

/// <summary>
/// Plays the native caller: calls the public static method of WdkFileInfo named on the command
/// line with the arguments after it, a window handle given in decimal, and prints what comes back.
/// </summary>
class Program
{
    [STAThread]
    static int Main(String[] args)
    {
        MethodInfo method = args.Length > 0 ? typeof(WdkFileInfo).GetMethod(args[0]) : null;
        if (method == null)
        {
            Console.Error.WriteLine("usage: Example.exe fileInfo|mailInfo|getTargetPath|createTempDropDir|handleDrop [argument ...]");
            return 2;
        }

        Object[] values = method.GetParameters()
            .Select((parameter, i) => parameter.ParameterType == typeof(IntPtr) ? (Object)new IntPtr(long.Parse(args[i + 1])) : args[i + 1])
            .ToArray();
        Console.WriteLine(method.Invoke(null, values));
        return 0;
    }
}
