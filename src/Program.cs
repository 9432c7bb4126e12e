/*
 * Turns a project path given on the command line into a custom-scheme URL and asks the operating
 * system shell to open it, returning a numeric exit code. Main picks the argument, strips one pair
 * of outer quotes, makes the path absolute, derives a display name, percent-encodes both into the
 * query string and starts the URL. Failures are written to standard error through Fail and mapped
 * to ExitCodes values.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace SyvoLin
{
    public static class Program
    {
        private static string UnquoteOuter(string s)
        {
            s = (s ?? string.Empty).Trim();
            // Quotes are removed only when both ends carry one, so a lone quote stays, while an
            // empty quoted pair becomes empty and is rejected later.
            if (s.Length >= 2 && s.StartsWith('\"') && s.EndsWith('\"'))
                return s.Substring(1, s.Length - 2).Trim();
            return s;
        }

        private static int Fail(int code, string message)
        {
            Console.Error.WriteLine(message);
            return code;
        }

        public static int Main(string[] args)
        {
            try
            {
                // Accept both styles:
                //   Program.exe "<projectPath>"
                //   Program.exe --projectPath "<projectPath>"
                //
                // Behaviour is identical: open the deep-link and exit.

                if (args == null || args.Length == 0)
                    return ExitCodes.MissingArgs;

                // With two or more arguments the second is taken, so the flag form yields the path
                // and any extra arguments are ignored.
                string raw = (args.Length >= 2) ? args[1] : args[0];
                string projectPath = UnquoteOuter(raw);

                if (string.IsNullOrWhiteSpace(projectPath))
                    return Fail(ExitCodes.InvalidPath, "Missing project path argument.");

                // Relative paths are resolved against the current working directory.
                projectPath = Path.GetFullPath(projectPath);

                // If the name without extension is empty (e.g. ".pr1"), fall back to the file name, then 'Untitled'.
                string baseName = Path.GetFileNameWithoutExtension(projectPath);
                if (string.IsNullOrWhiteSpace(baseName))
                    baseName = Path.GetFileName(projectPath);
                if (string.IsNullOrWhiteSpace(baseName))
                    baseName = "Untitled";

                // Escaping covers colons, backslashes and spaces, so "C:\a b" becomes
                // "C%3A%5Ca%20b" and cannot break the query string.
                string encName = Uri.EscapeDataString(baseName);
                string encPath = Uri.EscapeDataString(projectPath);

                string url = $"begoconnectapp:///app/orders/add-order-v2?projectName={encName}&projectPath={encPath}";

                try
                {
                    // Shell execution lets the system find the scheme's registered handler; Ok
                    // means only that the launch was requested.
                    Process.Start(new ProcessStartInfo(url) { UseShellExecute = true });
                    return ExitCodes.Ok;
                }
                catch (Exception exOpen)
                {
                    return Fail(ExitCodes.OpenFailed, $"Failed to open deep-link. {exOpen.Message}");
                }
            }
            catch (Exception ex)
            {
                return Fail(ExitCodes.OpenFailed, $"Unexpected error. {ex.Message}");
            }
        }
    }

    /// <summary>
    /// The outer catch reuses OpenFailed, so unexpected errors share that code.
    /// </summary>
    internal static class ExitCodes
    {
        public const int Ok = 0;
        public const int MissingArgs = 2;
        public const int InvalidPath = 3;
        public const int OpenFailed = 10;
    }
}
