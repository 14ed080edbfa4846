/*
 * Returns the serial number that system_profiler reports for Serial ATA devices, or an empty
 * string when none can be parsed. It runs the command, finds the first "Serial Number:" marker in
 * the output and takes the rest of that line.
 */
using System;
using EVMEVIK.Classes.Process;

internal class MacDiskSerial
{
    private MacDiskSerial() { }
    internal static string GetSerialNumber()
    {
        string serial = string.Empty;

        ProcessStart command = new ProcessStart();

        command.FileName = "system_profiler";
        command.Arguments = "SPSerialATADataType";

        command.Execute();

        if (string.IsNullOrEmpty(command.StandardOutputRead))
        {
            return string.Empty;
        }

        bool found = false;

        string output = command.StandardOutputRead;

        int start = output.IndexOf("Serial Number:");

        // The loop body runs at most once, and each break ends the parse.
        while (true)
        {
            if (start == -1)
            {
                break;
            }

            // Skips the 14 characters of "Serial Number:". Leading spaces are trimmed below, but
            // trailing ones are kept.
            start += 14;

            int end = output.IndexOf(Environment.NewLine, start);

            if (end == -1)
            {
                break;
            }

            serial = output.Substring(start, end - start).TrimStart();

            found = true;

            break;
        }

        if (found)
        {
            return serial;
        }

        return string.Empty;
    }
}
