using System;

internal class MacDiskSerial
{
    private MacDiskSerial() { }
    internal static string GetSerialNumber()
    {
        string serial = string.Empty;

        bc command = new bc();

        command.a("system_profiler");
        command.b("SPSerialATADataType");

        command.a();

        if (string.IsNullOrEmpty(command.e()))
        {
            return string.Empty;
        }

        bool found = false;

        string output = command.e();

        // Only the first "Serial Number:" occurrence is read.
        int start = output.IndexOf("Serial Number:");

        while (true)
        {
            if (start == -1)
            {
                break;
            }

            // Skips the 14 characters of "Serial Number:".
            start += 14;

            int end = output.IndexOf(Environment.NewLine, start);

            // A serial on the last line with no trailing newline is not returned.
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
